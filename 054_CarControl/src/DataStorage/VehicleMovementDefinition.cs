/*
 * Pairs a stored movement direction with the channel direction of the vehicle detection; as a
 * struct its default value holds the default of both enums.
 */
namespace CarControl.DataStorage
{
    public struct VehicleMovementDefinition
    {
        public VehicleMovementDefinition(StoredMovementDirection movementDirection, ChannelDirection vehicleDirection)
        {
            MovementDirection = movementDirection;
            VehicleDirection = vehicleDirection;
        }

        public StoredMovementDirection MovementDirection { get; }

        /// <summary>
        /// Направление движения детекции ТС
        /// </summary>
        public ChannelDirection VehicleDirection { get; }
    }
}

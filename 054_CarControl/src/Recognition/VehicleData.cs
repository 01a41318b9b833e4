/*
 * Immutable pair of recognized vehicle type and side, which ToString formats as "type, side".
 */
namespace CarControl.Recognition
{
    public class VehicleData
    {
        public RecognizedVehicleType VehicleType { get; }

        public RecognizedVehicleSide VehicleSide { get; }

        public VehicleData(RecognizedVehicleType vehicleType, RecognizedVehicleSide vehicleSide)
        {
            VehicleType = vehicleType;
            VehicleSide = vehicleSide;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", VehicleType, VehicleSide);
        }

        /// <summary>
        /// Shared instance with both type and side set to Unknown, for use where no recognition
        /// result exists.
        /// </summary>
        public static readonly VehicleData Undefined = new VehicleData(RecognizedVehicleType.Unknown,
            RecognizedVehicleSide.Unknown);
    }
}

using System.Collections.Generic;

using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides a modification vehicle registration system entry.
    /// </summary>
    public sealed class VehicleRegistrationLogModification
    {
        /// <summary>
        /// New license plate.
        /// </summary>
        public string Plate
        {
            // Null means "leave the plate unchanged"; setting the same value again returns early
            // without validating it.
            get => _plate;
            set
            {
                if (_plate == value)
                    return;

                // Only non-null plates are checked, so the plate can be set back to null.
                if (value != null)
                {
                    // Plates longer than 20 characters are rejected; for example, a 21-character
                    // plate throws, while a 20-character one is accepted.
                    Verify.Argument.IsTrue(
                        value.Length <= 20,
                        nameof(value),
                        $"Plate length can not exceed {20} symbols.");
                }

                _plate = value;
            }
        }
        /// <summary>
        /// The backing field starts as null, so a new modification leaves the plate untouched until
        /// it is set.
        /// </summary>
        string _plate;

        /// <summary>
        /// New plate stencil name.
        /// </summary>
        public string PlateStencilName { get; set; }

        /// <summary>
        /// Vehicular movement direction.
        /// </summary>
        [CanBeNull]
        public StoredMovementDirection? Direction { get; set; }

        /// <summary>
        /// Specifies what the passage at the time of logging is entry or exit.
        /// There would be no point in resetting the value, so 'null' simply ignores this field.
        /// </summary>
        [CanBeNull]
        public ChannelDirection? Passage { get; set; }

        /// <summary>
        /// New user-readable movement direction name.
        /// </summary>
        public string DirectionName { get; set; }

        /// <summary>
        /// Related vehicle modification.
        /// </summary>
        public VehicleRelationModification VehicleRelated { get; set; }

        /// <summary>
        /// Field modifications.
        /// </summary>
        public IReadOnlyList<EntryFieldModification> FieldModifications { get; set; }

        /// <summary>
        /// Vehicle databases added to this log.
        /// </summary>
        public IReadOnlyList<IVehicleDatabase> AddedVehicleDatabases { get; set; }

        /// <summary>
        /// Specifies modification to the driver details of the vehicle.
        /// </summary>
        public VehicleDriverRecordModification DriverInstance { get; set; }

        /// <summary>
        /// Vehicle type ID.
        /// </summary>
        public long? VehicleTypeId { get; set; }

        /// <summary>
        /// Newly added image.
        /// </summary>
        [CanBeNull]
        public StoredImageDescription AddedImage { get; set; }
    }
}

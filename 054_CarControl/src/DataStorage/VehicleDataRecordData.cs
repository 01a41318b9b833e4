using System;
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides basic information about the vehicle data record.
    /// </summary>
    public sealed class VehicleDataRecordData
    {
        /// <summary>
        /// Creates a new instance of the <see cref="VehicleDataRecordData"/> class.
        /// </summary>
        /// <param name="vehicleDatabaseId">Id base data record for vehicle.</param>
        /// <param name="plate">Vehicle license plate number.</param>
        /// <param name="vehicleTypeId">Vehicle type Id.</param>
        /// <param name="valuesData">Vehicle data record data.</param>
        /// <param name="passesData">Pass data array from database.</param>
        /// <param name="imageData">Array of data on images associated with the vehicle record data.</param>
        public VehicleDataRecordData(
            long vehicleDatabaseId,
            string plate,
            long? vehicleTypeId,
            IReadOnlyList<VehicleDataValueData> valuesData = null,
            IReadOnlyList<PassData> passesData = null,
            IReadOnlyList<StoredImageData> imageData = null
            )
        {
            // Only the values, passes and images are optional; omitting them leaves the properties
            // null rather than empty, so readers must check for null.
            VehicleDatabaseId = vehicleDatabaseId;
            Plate = plate;
            // VehicleTypeId may be null, meaning the record has no vehicle type assigned.
            VehicleTypeId = vehicleTypeId;
            ValuesData = valuesData;
            // PassesData is the only settable list here, so passes can be attached after
            // construction while values and images stay fixed.
            PassesData = passesData;
            ImageData = imageData;
        }

        /// <summary>
        /// Id base data record for vehicle.
        /// </summary>
        public long VehicleDatabaseId { get; }

        /// <summary>
        /// Vehicle license plate number.
        /// </summary>
        public string Plate { get; }

        /// <summary>
        /// Vehicle type Id.
        /// </summary>
        public long? VehicleTypeId { get; }

        /// <summary>
        /// Vehicle data record data.
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<VehicleDataValueData> ValuesData { get; }

        /// <summary>
        /// Pass data array from database.
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<PassData> PassesData { get; set; }

        /// <summary>
        /// Array of data on images associated with the vehicle record data.
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<StoredImageData> ImageData { get; }
    }
}

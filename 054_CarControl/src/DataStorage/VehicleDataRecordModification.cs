using System.Collections.Generic;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Modifies vehicle data record.
    /// </summary>
    public class VehicleDataRecordModification
    {
        /// <summary>
        /// New database identifier.
        /// </summary>
        public long? NewVehicleDatabaseId { get; set; }

        /// <summary>
        /// Specifies new plate number of the vehicle.
        /// </summary>
        public string NewPlate { get; set; }

        /// <summary>
        /// Vehicle type modification.
        /// </summary>
        public VehicleTypeRecordModification NewVehicleTypeRecordModification { get; set; }

        /// <summary>
        /// Specifies a collection of field identifiers and new values specified by the corresponding field identifiers.
        /// </summary>
        public IReadOnlyList<VehicleDataValueData> NewValues { get; set; }

        /// <summary>
        /// Specifies a collection of field identifiers whose corresponding fields will be reset.
        /// </summary>
        public IReadOnlyList<long> RemoveValues { get; set; }

        /// <summary>
        /// Specifies a collection of field identifiers and data for modifying corresponding fields.
        /// </summary>
        public IReadOnlyDictionary<long, VehicleDataValueModification> ValuesModification { get; set; }

        /// <summary>
        /// Fields that were removed in the database vehicle data.
        /// </summary>
        public IReadOnlyList<long> RemovedFields { get; set; }

        /// <summary>
        /// New vehicle passes.
        /// </summary>
        public IReadOnlyList<PassData> NewPasses { get; set; }

        /// <summary>
        /// Vehicle passes modification.
        /// </summary>
        public IReadOnlyDictionary<long, PassModification> PassesModification { get; set; }

        /// <summary>
        /// Removed vehicle passes.
        /// </summary>
        public IReadOnlyList<long> RemovedPasses { get; set; }
    }
}

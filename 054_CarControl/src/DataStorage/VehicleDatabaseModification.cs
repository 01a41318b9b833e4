using System.Collections.Generic;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Modifies the vehicle database.
    /// </summary>
    public sealed class VehicleDatabaseModification
    {
        /// <summary>
        /// New human-readable database name.
        /// </summary>
        public string NewDisplayName { get; set; }

        /// <summary>
        /// New display order.
        /// </summary>
        public int? NewOrder { get; set; }

        /// <summary>
        /// New color database.
        /// </summary>
        public int? NewColor { get; set; }

        /// <summary>
        /// New database status.
        /// </summary>
        public VehicleDatabaseStatus? NewStatus { get; set; }

        /// <summary>
        /// Fields to add or modify.
        /// </summary>
        public IReadOnlyList<VehicleDataFieldData> NewFields { get; set; }

        /// <summary>
        /// Field modifications.
        /// </summary>
        public IReadOnlyDictionary<long, VehicleDataFieldModification> ModificationFields { get; set; }

        /// <summary>
        /// Fields to delete.
        /// </summary>
        public IReadOnlyList<long> RemovedFields { get; set; }

        /// <summary>
        /// Delete fields by display name.
        /// </summary>
        public IReadOnlyList<string> RemoveFieldsByDisplayName { get; set; }

        /// <summary>
        /// Database pass template modification.
        /// </summary>
        public PassTemplateModification PassTemplateModification { get; set; }

        /// <summary>
        /// Gets or sets the modification of the default vehicle type for new records.
        /// </summary>
        public VehicleTypeForRecordsModification DefaultVehicleTypeModification { get; set; }

        /// <summary>
        /// New permissions for the vehicle database.
        /// </summary>
        public Permissions? NewPermissions { get; set; }
    }
}

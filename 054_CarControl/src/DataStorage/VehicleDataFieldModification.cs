using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Modifies vehicle data field.
    /// </summary>
    public sealed class VehicleDataFieldModification
    {
        /// <summary>
        /// New display order.
        /// </summary>
        public int? NewOrder { get; set; }

        /// <summary>
        /// New display name (field name).
        /// </summary>
        public string NewDisplayName { get; set; }

        /// <summary>
        /// New permissions for the field.
        /// </summary>
        public Permissions? NewPermissions { get; set; }
    }
}

using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Modifies vehicle registration system grid column.
    /// </summary>
    public class VehicleRegistrationLogFieldModification
    {
        /// <summary>
        /// New display name (field name).
        /// </summary>
        public string NewDisplayName { get; set; }

        /// <summary>
        /// New display order.
        /// </summary>
        public int? NewOrder { get; set; }

        /// <summary>
        /// New permissions for the vehicle registration system grid column.
        /// </summary>
        public Permissions? NewPermissions { get; set; }
    }
}

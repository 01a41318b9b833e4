using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Modifies the value of the field in the vehicle data record.
    /// </summary>
    public sealed class VehicleDataValueModification
    {
        /// <summary>
        /// New value of field in the vehicle data record.
        /// </summary>
        public string NewValue { get; set; }
    }
}

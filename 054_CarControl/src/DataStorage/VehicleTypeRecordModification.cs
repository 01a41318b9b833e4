using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Holds one nullable vehicle type id.
    /// </summary>
    public sealed class VehicleTypeRecordModification
    {
        /// <summary>
        /// Id типа автотранспорт для выбранных записей.
        /// </summary>
        public long? NewVehicleTypeId { get; set; } = null;
    }
}

/*
 * Holds a driver-to-record link and marks whether it is the default link. All three properties
 * stay settable after construction.
 */
namespace CarControl.DataStorage
{
    public class VehicleDriverReferenceData
    {
        public long DriverId { get; set; }

        public long RecordId { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>
        /// isDefault is false unless it is passed.
        /// </summary>
        public VehicleDriverReferenceData(
            long driverId,
            long recordId,
            bool isDefault = false)
        {
            this.DriverId = driverId;
            this.RecordId = recordId;
            this.IsDefault = isDefault;
        }
    }
}

/*
 * A single optional vehicle type id for selecting records, null by default.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleTypeForRecordsFilter
    {
        public long? VehicleTypeId { get; }

        public VehicleTypeForRecordsFilter(long? vehicleTypeId = null)
        {
            VehicleTypeId = vehicleTypeId;
        }
    }
}

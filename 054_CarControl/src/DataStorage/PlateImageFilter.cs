/*
 * Filter for plate images by their own id, vehicle image id or log id; each criterion is optional
 * and null when not given.
 */
using CarControl.Framework;

namespace CarControl.DataStorage
{
    public sealed class PlateImageFilter : IFilter
    {
        public PlateImageFilter(long? id = null, long? vehicleImageId = null, long? logId = null)
        {
            Id = id;
            VehicleImageId = vehicleImageId;
            LogId = logId;
        }

        public long? Id { get; }
        public long? VehicleImageId { get; }
        public long? LogId { get; }
    }
}

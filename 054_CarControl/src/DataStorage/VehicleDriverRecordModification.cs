/*
 * Carries an optional new instance id for a driver record.
 */
namespace CarControl.DataStorage
{
    public sealed class VehicleDriverRecordModification
    {
        public long? InstanceId { get; set; }
    }
}

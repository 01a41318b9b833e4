/*
 * Pairs a data directory field id with a vehicle registration log field id. Both ids are fixed at
 * construction.
 */
namespace CarControl.DataStorage
{
    public sealed class DataDirectoryFieldReferenceData
    {
        public long DataDirectoryFieldId { get; }

        public long VehicleRegistrationLogFieldId { get; }

        /// <summary>
        /// Neither id is checked, so zero or negative values are stored as given.
        /// </summary>
        public DataDirectoryFieldReferenceData(long dataDirectoryFieldId, long vehicleRegistrationLogFieldId)
        {
            DataDirectoryFieldId = dataDirectoryFieldId;
            VehicleRegistrationLogFieldId = vehicleRegistrationLogFieldId;
        }
    }
}

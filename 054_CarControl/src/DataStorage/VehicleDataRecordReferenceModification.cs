/*
 * Describes changes to a record reference. Each target has an optional new id and an optional
 * nested modification, so either can be set without the other.
 */
namespace CarControl.DataStorage
{
    public class VehicleDataRecordReferenceModification
    {
        public long? NewVehicleDataRecordId
        {
            get; set;
        }

        public VehicleDataRecordModification NewVehicleDataRecord
        {
            get; set;
        }

        /// <summary>
        /// Unlike the other id properties, this one has no New prefix, but it plays the same role
        /// for the data directory record.
        /// </summary>
        public long? DataDirectoryRecordId
        {
            get; set;
        }

        public DataDirectoryRecordModification NewDataDirectoryRecord
        {
            get; set;
        }

        public long? NewReferenceId
        {
            get; set;
        }

        public VehicleDatabaseReferenceModification NewReference
        {
            get; set;
        }
    }
}

/*
 * Describes changes to a database reference, with an optional new id and an optional nested
 * modification for each side.
 */
namespace CarControl.DataStorage
{
    public class VehicleDatabaseReferenceModification
    {
        public long? NewDatabaseId
        {
            get; set;
        }

        public VehicleDatabaseModification Database
        {
            get; set;
        }

        public long? DataDirectoryReferenceId
        {
            get; set;
        }

        public DataDirectoryReferenceModification DataDirectoryReference
        {
            get; set;
        }
    }
}

/*
 * Describes which field references to select by optional ids. Two flags ask for the linked vehicle
 * registration log field and the data directory field to be loaded along with each reference.
 */
namespace CarControl.DataStorage
{
    public sealed class DataDirectoryFieldsReferencesFilter
    {
        public long? Id { get; }

        public long? DataDirectoryReferenceId { get; }

        public long? DataDirectoryFieldId { get; }

        public long? VehicleRegistrationLogFieldId { get; }

        public bool IncludeVehicleRegistrationLogField { get; }

        public bool IncludeDataDirectoryField { get; }

        /// <summary>
        /// Every argument is optional. A filter built with none has all ids null and both include
        /// flags false.
        /// </summary>
        public DataDirectoryFieldsReferencesFilter(long? id = null, long? dataDirectoryReferenceId = null,
            long? dataDirectoryFieldId = null, long? vehicleRegistrationLogFieldId = null,
            bool includeVehicleRegistrationLogField = false, bool includeDataDirectoryField = false)
        {
            Id = id;
            DataDirectoryReferenceId = dataDirectoryReferenceId;
            DataDirectoryFieldId = dataDirectoryFieldId;
            VehicleRegistrationLogFieldId = vehicleRegistrationLogFieldId;
            IncludeVehicleRegistrationLogField = includeVehicleRegistrationLogField;
            IncludeDataDirectoryField = includeDataDirectoryField;
        }
    }
}

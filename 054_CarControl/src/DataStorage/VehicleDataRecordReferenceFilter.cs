/*
 * Selects vehicle data record references by optional ids and chooses which related objects to
 * include. A null id means that criterion is not set.
 */
namespace CarControl.DataStorage
{
    public class VehicleDataRecordReferenceFilter : IFilter
    {
        public long? Id { get; }
        public long? VehicleDataRecordId { get; }
        public long? DataDirectoryRecordId { get; }
        public long? ReferenceId { get; }
        /// <summary>
        /// All three include flags default to true, so a caller that passes only ids asks for every
        /// related object.
        /// </summary>
        public bool IncludeReference { get; }
        public bool IncludeDataDirectoryRecord { get; }
        public bool IncludeVehicleDataRecord { get; }

        /// <summary>
        /// With no arguments, every id criterion is null and every include flag is true.
        /// </summary>
        public VehicleDataRecordReferenceFilter(
            long? id = null,
            long? vehicleDataRecordId = null,
            long? dataDirectoryRecordId = null,
            long? referenceId = null,
            bool includeReference = true,
            bool includeDataDirectoryRecord = true,
            bool includeVehicleDataRecord = true)
        {
            this.Id = id;
            this.VehicleDataRecordId = vehicleDataRecordId;
            this.DataDirectoryRecordId = dataDirectoryRecordId;
            this.ReferenceId = referenceId;
            this.IncludeDataDirectoryRecord = includeDataDirectoryRecord;
            this.IncludeVehicleDataRecord = includeVehicleDataRecord;
            this.IncludeReference = includeReference;
        }
    }
}

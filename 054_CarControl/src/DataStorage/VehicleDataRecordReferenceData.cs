/*
 * Links a vehicle data record to a data directory record through a reference, either by ids alone
 * or by the loaded objects. Which constructor is used decides whether the object properties are
 * filled.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public class VehicleDataRecordReferenceData
    {
        public long VehicleDataRecordId { get; }

        public IVehicleDataRecord VehicleDataRecord { get; }

        public long? DataDirectoryRecordId { get; }

        public IDataDirectoryRecord DataDirectoryRecord { get; }

        public long ReferenceId { get; }

        public IVehicleDatabaseToDataDirectoryReference Reference { get; }

        /// <summary>
        /// The id-only constructor leaves VehicleDataRecord, DataDirectoryRecord and Reference
        /// null, so callers that need the objects must load them separately.
        /// </summary>
        public VehicleDataRecordReferenceData(
            long vehicleDataRecordId,
            long? dataDirectoryRecordId,
            long referenceId)
        {
            this.VehicleDataRecordId = vehicleDataRecordId;
            this.DataDirectoryRecordId = dataDirectoryRecordId;
            this.ReferenceId = referenceId;
        }

        /// <summary>
        /// All three arguments are dereferenced with no null check, so a null argument throws
        /// before any property is set. The ids are copied from the objects, which keeps them in
        /// step with the objects.
        /// </summary>
        public VehicleDataRecordReferenceData(
            IVehicleDataRecord vehicleDataRecord, 
            IDataDirectoryRecord dataDirectoryRecord, 
            IVehicleDatabaseToDataDirectoryReference reference)
        {   
            this.VehicleDataRecordId = vehicleDataRecord.Id;
            this.VehicleDataRecord = vehicleDataRecord;
            this.DataDirectoryRecordId = dataDirectoryRecord.Id;
            this.DataDirectoryRecord = dataDirectoryRecord;
            this.ReferenceId = reference.Id;
            this.Reference = reference;
        }
    }
}

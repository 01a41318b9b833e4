/*
 * Defines two result types. RegLogDeletedArgs attaches a deleted log record to a token change, and
 * AddRecordOperationResult bundles an added record with the vehicle data records found for it.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class RegLogDeletedArgs : CarControl.Tokens.TokenChangedArgs
    {
        public IVehicleRegistrationLogRecord DeletedRecord { get; }

        /// <summary>
        /// The token goes to the base TokenChangedArgs, and the record is kept alongside it.
        /// </summary>
        public RegLogDeletedArgs(CarControl.Tokens.OptimisticToken token, IVehicleRegistrationLogRecord deletedRecord)
            : base(token)
        {
            DeletedRecord = deletedRecord;
        }
    }

    public sealed class AddRecordOperationResult
    {
        [NotNull]public IVehicleRegistrationLogRecord AddedRecord { get; }
        [NotNull]public IReadOnlyList<IVehicleDataRecord> FoundVehicleDataRecords { get; }
        [CanBeNull]public IPass ValidPass { get; }
        public int PassCount { get; }

        public AddRecordOperationResult(IVehicleRegistrationLogRecord addedRecords, 
            IReadOnlyList<IVehicleDataRecord> foundVehicleDataRecords)
        {
            Verify.Argument.IsNotNull(addedRecords, nameof(addedRecords));
            Verify.Argument.IsNotNull(foundVehicleDataRecords, nameof(foundVehicleDataRecords));

            AddedRecord = addedRecords;
            FoundVehicleDataRecords = foundVehicleDataRecords;
            // The valid pass, which may be null, and the pass count are computed once here, so
            // they reflect the found records as they were at construction.
            ValidPass = foundVehicleDataRecords.TryFindValidPass();
            PassCount = foundVehicleDataRecords.GetPassCount();
        }
    }
}

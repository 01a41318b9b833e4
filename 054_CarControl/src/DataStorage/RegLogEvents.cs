using CarControl.Tokens;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides data for record added event.
    /// </summary>
    public sealed class RegLogAddedArgs : TokenChangedArgs
    {
        /// <summary>
        /// Added record.
        /// </summary>
        public IVehicleRegistrationLogRecord Record { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="RegLogAddedArgs"/> class.
        /// </summary>
        /// <param name="token">Token.</param>
        /// <param name="record">Added record.</param>
        public RegLogAddedArgs(OptimisticToken token, IVehicleRegistrationLogRecord record) : base(token)
        {
            // The record is stored as given without a null check; the token goes to the base
            // class.
            Record = record;
        }
    }

    /// <summary>
    /// Provides data for record changed event.
    /// </summary>
    public sealed class RegLogModifiedArgs : TokenChangedArgs
    {
        /// <summary>
        /// Old record.
        /// </summary>
        public IVehicleRegistrationLogRecord OldRecord { get; }

        /// <summary>
        /// New record.
        /// </summary>
        public IVehicleRegistrationLogRecord NewRecord{ get; }

        /// <summary>
        /// Creates a new instance of the <see cref="RegLogModifiedArgs"/> class.
        /// </summary>
        /// <param name="token">Token.</param>
        /// <param name="oldRecord">Old record.</param>
        /// <param name="newRecord">New record.</param>
        public RegLogModifiedArgs(
            OptimisticToken token,
            IVehicleRegistrationLogRecord oldRecord,
            IVehicleRegistrationLogRecord newRecord) : base(token)
        {
            // The old and new records are stored as given, so handlers can compare the record
            // before and after the change.
            OldRecord = oldRecord;
            NewRecord = newRecord;
        }
    }
}

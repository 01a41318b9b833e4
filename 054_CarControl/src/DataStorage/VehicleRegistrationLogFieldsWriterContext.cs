/*
 * Supports writing field values into vehicle registration log entries. GeneratedFieldValue
 * produces its text from a writer context, which here offers the vehicle records and entry/exit
 * metadata.
 */
using System;
using System.Collections.Generic;
using CarControl.Framework;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class GeneratedFieldValue : ICollectedFieldValue
    {
        public GeneratedFieldValue([NotNull] long fieldId, [NotNull] Func<IVehicleRegistrationLogFieldsWriterContext, string> value)
        {
            Verify.Argument.IsNotNull(value, nameof(value));

            FieldId = fieldId;
            Value = value;
        }

        [NotNull]
        private Func<IVehicleRegistrationLogFieldsWriterContext, string> Value { get; }

        public long FieldId { get; }

        /// <summary>
        /// Runs the stored delegate on each call, so the text reflects the context passed at that
        /// moment.
        /// </summary>
        public string GetValue(IVehicleRegistrationLogFieldsWriterContext context)
        {
            return Value(context);
        }
    }

    public sealed class RelatedMetadata
    {
        public RelatedMetadata(DateTime entryTimeStamp, DateTime exitTimeStamp)
        {
            EntryTimeStamp = entryTimeStamp;
            ExitTimeStamp = exitTimeStamp;
        }

        public DateTime EntryTimeStamp { get; }

        public DateTime ExitTimeStamp { get; }

        /// <summary>
        /// Exit minus entry, e.g. entry 10:00 and exit 12:30 give 2:30; it is negative if exit is
        /// earlier.
        /// </summary>
        public TimeSpan Duration => ExitTimeStamp - EntryTimeStamp;
    }

    /// <summary>
    /// Both properties start null and are filled through setters after construction.
    /// </summary>
    public sealed class VehicleRegistrationLogFieldsWriterContext : IVehicleRegistrationLogFieldsWriterContext
    {
        public VehicleRegistrationLogFieldsWriterContext()
        {
        }

        [CanBeNull]
        public IReadOnlyList<IVehicleDataRecord> VehicleDataRecords { get; set; }

        [CanBeNull]
        public RelatedMetadata RelatedMetadata { get; set; }
    }
}

/*
 * Holds requested changes to a driver, each property null until set. ToString renders only the
 * changes that are set, as text.
 */
using System;
using System.Text;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleDriverModification
    {
        [CanBeNull]
        public NewVehicleDatabaseModification NewDatabase { get; set; } = null;

        [CanBeNull]
        public string NewFullName { get; set; } = null;

        [CanBeNull]
        public string NewDocumentNumber { get; set; } = null;

        [CanBeNull]
        public string NewPhoneNumber { get; set; } = null;

        [CanBeNull]
        public VehicleDriverStatus? NewStatus { get; set; } = null;

        [CanBeNull]
        public long? NewUserId { get; set; } = null;

        [CanBeNull]
        public DateTime? NewCreatedOn { get; set; } = null;

        /// <summary>
        /// Builds one line per set change, in property order; with nothing set it returns an empty
        /// string.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            
            // A NewDatabase object whose NewValue is null produces no line.
            if(NewDatabase != null)
                if (NewDatabase.NewValue.HasValue)
                    builder.AppendLine("NewDatabase: " + NewDatabase.NewValue.Value);

            // Empty strings are treated like null and left out.
            if (!string.IsNullOrEmpty(NewFullName))
                builder.AppendLine("NewFullName: " + NewFullName);

            if (!string.IsNullOrEmpty(NewDocumentNumber))
                builder.AppendLine("NewDocumentNumber: " + NewDocumentNumber);

            if (!string.IsNullOrEmpty(NewPhoneNumber))
                builder.AppendLine("NewPhoneNumber: " + NewPhoneNumber);

            // The status is written by its enum name after "NewStatus: ".
            if (NewStatus.HasValue)
                builder.AppendLine(string.Format("{0}: {1}", nameof(NewStatus), NewStatus));

            if (NewUserId != null)
                builder.AppendLine(string.Format("{0}: {1}", nameof(NewUserId), NewUserId.Value));

            // The date is formatted with the current culture through string.Format.
            if (NewCreatedOn != null)
                builder.AppendLine(string.Format("{0}: {1}", nameof(NewCreatedOn), NewCreatedOn.Value));

            return builder.ToString();
        }
    }
}

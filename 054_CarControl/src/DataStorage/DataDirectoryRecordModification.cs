/*
 * Describes changes to a directory record: an optional move to another directory and an optional
 * list of per-field changes. Each change names a field id, two flags and the new text.
 */
using Dalledor;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public class DataDirectoryRecordModification
    {
        [CanBeNull]
        public long? NewDataDirectoryId { get; set; }

        [CanBeNull]
        public List<DataDirectoryFieldValueModification> NewValues { get; set; }
    }

    public class DataDirectoryFieldValueModification
    {
        [NotNull]
        public long NewFieldId { get; set; }

        public bool NewIsDefault { get; set; }

        public bool NewIsRequired { get; set; }

        public string NewValue { get; set; }
    }

}

/*
 * Gathers the changes for one data directory: new scalar values, fields to add, changed fields
 * keyed by id, and ids of fields to remove.
 */
using Dalledor;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryModification
    {
        [CanBeNull]
        public string NewName { get; set; }

        [CanBeNull]
        public string NewDisplayName { get; set; }

        [CanBeNull]
        public int? NewOrder { get; set; }

        /// <summary>
        /// A non-null wrapper can hold a null KeyFieldId. A bare long? here could not be told apart
        /// from an unset property.
        /// </summary>
        [CanBeNull]
        public KeyFieldWrapper NewKeyField { get; set; }

        [CanBeNull]
        public IReadOnlyList<DataDirectoryFieldData> NewFields { get; set; }

        public IReadOnlyDictionary<long, DataDirectoryFieldModification> ModifiedFields { get; set; }

        public IReadOnlyList<long> RemovedFields { get; set; }
    }
}

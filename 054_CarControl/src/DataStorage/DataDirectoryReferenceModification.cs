/*
 * Gathers changes to a reference: a new name or permissions, field pairs to add, changed pairs
 * keyed by id, and ids of pairs to remove. A null value carries no new value.
 */
using Dalledor;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryReferenceModification
    {
        [CanBeNull]
        public string NewName { get; set; }

        public Permissions? NewPermissions { get; set; }

        [CanBeNull]
        public IReadOnlyList<DataDirectoryFieldReferenceData> NewReferences { get; set; }

        public IReadOnlyDictionary<long, DataDirectoryFieldReferenceModification> ModifiedReferences { get; set; }

        public IReadOnlyList<long> RemovedReferences { get; set; }
    }
}

/*
 * Describes a new data directory reference: a required name, its permissions and an optional list
 * of pairs linking directory fields to vehicle registration log fields.
 */
using Dalledor;
using Dalledor.Verify;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryReferenceData
    {
        [NotNull]
        public string Name { get; }

        public Permissions Permissions { get; }

        [CanBeNull]
        public IReadOnlyList<DataDirectoryFieldReferenceData> ReferencesData { get; }

        public DataDirectoryReferenceData(string name, Permissions permissions,
            IReadOnlyList<DataDirectoryFieldReferenceData> referencesData = null)
        {
            // Only the name is checked, and a null reference list is kept as null.
            Argument.IsNotNull(name, nameof(name));
            Name = name;
            Permissions = permissions;
            ReferencesData = referencesData;
        }
    }
}

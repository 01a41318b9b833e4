/*
 * Holds the values that describe a new data directory: its names, display order, an optional key
 * field id and an optional list of field definitions.
 */
using Dalledor;
using Dalledor.Verify;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryData
    {
        [NotNull]
        public string Name { get; }

        [NotNull]
        public string DisplayName { get; }

        public int Order { get; }

        [CanBeNull]
        public long? KeyFieldId { get; }

        [CanBeNull]
        public IReadOnlyList<DataDirectoryFieldData> FieldsData { get; }

        public Permissions Permissions { get; }

        public DataDirectoryData(string name, string displayName, int order, long? keyFieldId = null,
            IReadOnlyList<DataDirectoryFieldData> fieldsData = null)
        {
            // These checks reject only null names; empty strings still pass.
            Argument.IsNotNull(name, nameof(name));
            Argument.IsNotNull(displayName, nameof(displayName));
            // A negative order is rejected before any property is set, so order is zero or more.
            Argument.IsTrue(order >= 0, nameof(order));
            Name = name;
            DisplayName = displayName;
            Order = order;
            KeyFieldId = keyFieldId;
            FieldsData = fieldsData;
        }
    }
}

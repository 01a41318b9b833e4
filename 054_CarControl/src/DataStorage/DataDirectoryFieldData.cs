/*
 * Carries the definition of one data directory field: its type string, name, display name, order
 * and permissions. All of these are validated when the object is built.
 */
using Dalledor;
using Dalledor.Verify;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryFieldData
    {
        [NotNull]
        public string Type { get; }

        [NotNull]
        public string Name { get; }

        [NotNull]
        public string DisplayName { get; }

        public int Order { get; }

        public Permissions Permissions { get; }

        public DataDirectoryFieldData(string type, string name, string displayName, int order, Permissions permissions)
        {
            Argument.IsNotNull(type, nameof(type));
            Argument.IsNotNull(name, nameof(name));
            Argument.IsNotNull(displayName, nameof(displayName));
            // Order counts from zero and negatives fail. Type and the two names need only be
            // non-null, so empty strings are accepted.
            Argument.IsTrue(order >= 0, nameof(order));
            Type = type;
            Name = name;
            DisplayName = displayName;
            Order = order;
            Permissions = permissions;
        }
    }
}

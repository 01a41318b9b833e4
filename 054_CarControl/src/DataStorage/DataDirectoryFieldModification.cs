/*
 * Lists new values for a field's type, names, order and permissions. A null property carries no
 * new value for that part.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryFieldModification
    {
        [CanBeNull]
        public string NewType { get; set; }

        [CanBeNull]
        public string NewName { get; set; }

        [CanBeNull]
        public string NewDisplayName { get; set; }

        [CanBeNull]
        public int? NewOrder { get; set; }

        [CanBeNull]
        public Permissions? NewPermissions { get; set; }
    }
}

/*
 * Defines a named role with an optional list of permissions. Both the role and each permission
 * need a name that is not null, empty or whitespace, which is checked on construction.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class PermissionData
    {
        [NotNull]
        public string Name { get; }

        public PermissionData([NotNull] string name)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Name = name;
        }
    }

    public sealed class UserRoleData
    {
        /// <summary>
        /// Название роли
        /// </summary>
        [NotNull]
        public string Name { get; }

        /// <summary>
        /// Список разрешений
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<PermissionData> PermissionsData { get; }

        /// <summary>
        /// The permission list may be null and is stored as passed.
        /// </summary>
        public UserRoleData([NotNull] string name, [CanBeNull] IReadOnlyList<PermissionData> permissionsData = null)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Name = name;
            PermissionsData = permissionsData;
        }
    }
}

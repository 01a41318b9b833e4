/*
 * Describes a role by its name, its display text, the permissions it grants, a read-only flag and
 * a Guid identifier. The two constructors differ only in how the display name is passed: a plain
 * string is wrapped in ConstantString, so both paths end up behind IStringSource. The permission
 * sequence is copied into a list at construction, so later changes to the caller's collection do
 * not reach the role.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Localization;

namespace CarControl.Users
{
    public sealed class Role
    {
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Automarshal.Framework.Roles");

        public string Name { get; }
        public IStringSource DisplayName { get; }
        public IReadOnlyList<AccessPermission> Permissions { get; }
        public bool IsReadOnly { get; }
        /// <summary>
        /// This is the only settable property; the constructors set it to Guid.Empty when no sid is
        /// passed.
        /// </summary>
        public Guid SID { get; set; }

        public Role(string name, IStringSource displayName, IEnumerable<AccessPermission> permissions, bool isReadOnly = false, Guid? sid = null)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNotNull(displayName, nameof(displayName));
            Verify.Argument.IsNotNull(permissions, nameof(permissions));

            Name = name;
            DisplayName = displayName;
            // ToList enumerates the sequence once at this point, so a deferred query passed in
            // runs now and any later changes to its source are not seen.
            Permissions = permissions.ToList();
            IsReadOnly = isReadOnly;
            SID = sid ?? Guid.Empty;
        }

        public Role(string name, string displayName, IEnumerable<AccessPermission> permissions, bool isReadOnly = false, Guid? sid = null)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNotNull(displayName, nameof(displayName));
            Verify.Argument.IsNotNull(permissions, nameof(permissions));

            Name = name;
            DisplayName = new ConstantString(displayName);
            Permissions = permissions.ToList();
            IsReadOnly = isReadOnly;
            SID = sid ?? Guid.Empty;
        }

        public override string ToString()
        {
            // Returns the display name's Value, not Name.
            return DisplayName.Value;
        }
    }
}

/*
 * Mutable set of user changes. Each property stays null unless assigned, and that includes the
 * nullable NewIsActive.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class UserModification
    {
        public string NewPasswordHash { get; set; }

        public string NewDisplayName { get; set; }

        public bool? NewIsActive { get; set; }

        public IReadOnlyCollection<string> NewRoles { get; set; }
    }
}

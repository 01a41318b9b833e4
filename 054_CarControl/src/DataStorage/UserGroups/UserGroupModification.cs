/*
 * Mutable set of group changes: a new display name plus the security identifiers to add and to
 * remove. Each property stays null until it is assigned.
 */
using System.Collections.Generic;


namespace CarControl.DataStorage.UserGroups
{
    public sealed class UserGroupModification
    {
        public string NewDisplayName { get; set; }

        public IEnumerable<ISecurityIdetificator> NewSecuritySystemUsers { get; set; }

        public IEnumerable<ISecurityIdetificator> RemovedSecuritySystemUsers { get; set; }
    }
}

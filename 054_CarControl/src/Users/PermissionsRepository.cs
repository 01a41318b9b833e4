/*
 * Serves a fixed, injected list of permissions and finds entries by name; as an initialization
 * service it has no work to do.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dalledor;
using CarControl.Services;

namespace CarControl.Users
{
    public sealed class PermissionsRepository : IPermissionsRepository, IInitializationService
    {
        public IReadOnlyList<AccessPermission> AvailablePermissions { get; }

        public PermissionsRepository(IReadOnlyList<AccessPermission> accessPermissions)
        {
            Verify.Argument.IsNotNull(accessPermissions, nameof(accessPermissions));

            AvailablePermissions = accessPermissions;
        }

        /// <summary>
        /// Linear search that returns the first entry whose Name matches exactly, or null. It
        /// searches only the list given here, not AccessPermission's catalogue, and a null name
        /// matches nothing.
        /// </summary>
        public AccessPermission TryGetPermissionByName(string name)
        {
            return AvailablePermissions.FirstOrDefault(x => x.Name == name);
        }

        public int Priority => 20;

        /// <summary>
        /// Returns a task that has already completed.
        /// </summary>
        public Task InitializeAsync() => Task.FromResult(0);
    }
}

/*
 * Builds an Operator role from the known permissions whose default roles include Operator. It then
 * checks that the role holds the recognition-log edit permission but not software configuration,
 * that a name lookup returns the same instance as AccessPermission.To, and that an unknown name
 * yields null.
 */
using System.Linq;
using CarControl.Users;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class PermissionsTests
    {
        [Fact]
        public void AnOperatorRoleHoldsItsDefaultPermissionsOnly()
        {
            var repository = new PermissionsRepository(AccessPermission.KnownPermissions.ToList());
            var operatorRole = new Role(BuiltInRoles.Operator, "Operator",
                repository.AvailablePermissions.Where(p => p.DefaultRoles.Contains(BuiltInRoles.Operator)));

            Assert.Contains(repository.TryGetPermissionByName("EDIT_RECOGNITION_LOG"), operatorRole.Permissions);
            Assert.DoesNotContain(repository.TryGetPermissionByName("SOFTWARE_CONFIGURATION"), operatorRole.Permissions);
            Assert.Same(AccessPermission.To.ViewRecognitionLog, AccessPermission.TryGetPermission("VIEW_RECOGNITION_LOG"));
            Assert.Null(repository.TryGetPermissionByName("NO_SUCH_PERMISSION"));
        }
    }
}

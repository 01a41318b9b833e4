/*
 * Asks for a permission and may show UI owned by the given window.
 */
using System.Windows.Forms;

namespace CarControl.Users
{
    public interface IPermissionsUIService
    {
        bool RequestPermissionsFor(AccessPermission permission, IWin32Window owner);
    }
}

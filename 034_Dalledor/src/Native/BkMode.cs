/*
 * Win32 GDI background mix modes, transparent or opaque, as used by SetBkMode.
 */
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    enum BkMode
    {
        TRANSPARENT = 1,
        OPAQUE = 2
    }

}

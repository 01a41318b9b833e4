/*
 * Volume broadcast flags that tell whether a change concerns media or a network volume.
 */
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    enum DBCV_FLAGS : ushort
    {
        DBTF_MEDIA = 0x0001,
        DBTF_NET = 0x0002
    }

}

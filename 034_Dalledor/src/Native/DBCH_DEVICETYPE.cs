/*
 * Device types found in the header of Win32 device-change broadcasts, stored as a 32-bit unsigned
 * value to match the native field.
 */
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    enum DBCH_DEVICETYPE : uint
    {
        DBT_DEVTYP_DEVICEINTERFACE  = 0x00000005,
        DBT_DEVTYP_HANDLE           = 0x00000006,
        DBT_DEVTYP_OEM              = 0x00000000,
        DBT_DEVTYP_PORT             = 0x00000003,
        DBT_DEVTYP_VOLUME           = 0x00000002
    }

}

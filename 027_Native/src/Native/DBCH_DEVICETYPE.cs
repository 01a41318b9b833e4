/*
 * Device-type codes held in the dbch_DeviceType field of the broadcast structs.
 */
namespace Native;

internal enum DBCH_DEVICETYPE : uint {
    DBT_DEVTYP_DEVICEINTERFACE = 5,
    DBT_DEVTYP_HANDLE = 6,
    DBT_DEVTYP_OEM = 0,
    DBT_DEVTYP_PORT = 3,
    DBT_DEVTYP_VOLUME = 2,
}

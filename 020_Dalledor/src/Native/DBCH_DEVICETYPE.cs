/*
 * Device type tags held in a broadcast header's dbch_DeviceType; the values 1 and 4 are not
 * defined here.
 */
namespace Native
{
  internal enum DBCH_DEVICETYPE : uint
  {
    DBT_DEVTYP_DEVICEINTERFACE = 5,
    DBT_DEVTYP_HANDLE = 6,
    DBT_DEVTYP_OEM = 0,
    DBT_DEVTYP_PORT = 3,
    DBT_DEVTYP_VOLUME = 2,
  }
}

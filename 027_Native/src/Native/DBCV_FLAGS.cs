/*
 * Volume event flags stored in the ushort dbch_Flags field of DEV_BROADCAST_VOLUME.
 */
namespace Native;

internal enum DBCV_FLAGS : ushort {
    DBTF_MEDIA = 0x0001,
    DBTF_NET = 0x0002,
}

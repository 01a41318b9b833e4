/*
 * Not a Flags enum, so its values 1 through 0xA are distinct codes to compare for equality, not
 * bits.
 */
namespace Native;

internal enum BACKUP : int {
    ALTERNATE_DATA = 0x00000004,
    DATA = 0x00000001,
    EA_DATA = 0x00000002,
    LINK = 0x00000005,
    OBJECT_ID = 0x00000007,
    PROPERTY_DATA = 0x00000006,
    REPARSE_DATA = 0x00000008,
    SECURITY_DATA = 0x00000003,
    SPARSE_BLOCK = 0x00000009,
    TXFS_DATA = 0x0000000A,
}

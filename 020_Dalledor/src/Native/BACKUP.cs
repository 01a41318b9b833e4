/*
 * Stream identifiers listed out of value order, running from DATA at 1 to TXFS_DATA at 10, with no
 * zero member.
 */
namespace Native
{
  internal enum BACKUP : int
  {
    ALTERNATE_DATA = 4,
    DATA = 1,
    EA_DATA = 2,
    LINK = 5,
    OBJECT_ID = 7,
    PROPERTY_DATA = 6,
    REPARSE_DATA = 8,
    SECURITY_DATA = 3,
    SPARSE_BLOCK = 9,
    TXFS_DATA = 10,
  }
}

/*
 * Win32 backup stream identifiers that name the kind of data a backup stream holds, such as data,
 * security or sparse blocks.
 */
using System.Security;
using Microsoft.Win32.SafeHandles;
namespace Native
{
    enum BACKUP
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
        TXFS_DATA = 10
    }

}

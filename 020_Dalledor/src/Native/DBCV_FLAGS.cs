/*
 * Volume broadcast flags, ushort-sized to match the dbch_Flags field.
 */
namespace Native
{
  internal enum DBCV_FLAGS : ushort
  {
    DBTF_MEDIA = 1,
    DBTF_NET = 2,
  }
}

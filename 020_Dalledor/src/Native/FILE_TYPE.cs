/*
 * File type codes 0 to 3, plus REMOTE at 0x8000, far from the others.
 */
namespace Native
{
  internal enum FILE_TYPE : int
  {
    CHAR = 0x0002,
    DISK = 0x0001,
    PIPE = 0x0003,
    REMOTE = 0x8000,
    UNKNOWN = 0x0000,
  }
}

using System;

namespace Native
{
  /// <summary>
  /// Attribute bits of a backup stream (dwStreamAttributes of WIN32_STREAM_ID).
  /// </summary>
  [Flags]
  internal enum STREAM : int
  {
    NORMAL_ATTRIBUTE = 0x00000000,
    MODIFIED_WHEN_READ = 0x00000001,
    CONTAINS_SECURITY = 0x00000002,
    CONTAINS_PROPERTIES = 0x00000004,
    SPARSE_ATTRIBUTE = 0x00000008,
  }
}

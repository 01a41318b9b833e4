/*
 * SetupAPI flags for filtering device enumeration; each member is a single bit, so the flags can
 * be combined.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Native
{
  [Flags]
  [SuppressMessage("csharpsquid", "S4070: Non-flags enums should not be marked with \"FlagsAttribute\"", Justification = "<Pending>")]
  internal enum DiGetClassFlags : uint
  {
    /// <summary>
    /// DIGCF_DEFAULT is bit 1 rather than zero, making it a real flag; PRESENT|DEVICEINTERFACE
    /// gives 0x12.
    /// </summary>
    DIGCF_DEFAULT = 0x00000001,
    DIGCF_PRESENT = 0x00000002,
    DIGCF_ALLCLASSES = 0x00000004,
    DIGCF_PROFILE = 0x00000008,
    DIGCF_DEVICEINTERFACE = 0x00000010,
  }
}

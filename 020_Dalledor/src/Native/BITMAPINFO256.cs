/*
 * A bitmap info header followed by its color table, byte-packed so the two fields sit back to
 * back.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Native
{
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct BITMAPINFO256
  {
    public BITMAPINFOHEADER bmiHeader;
    public BitmapColors bmiColors;
    /// <summary>
    /// Size = 1024 reserves room for 256 four-byte color entries, although only one byte field is
    /// declared.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1024)]
    [UnsafeValueType]
    public struct BitmapColors
    {
      public byte FixedElementField;
    }
  }
}

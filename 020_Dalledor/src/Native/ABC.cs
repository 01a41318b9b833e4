/*
 * Mirrors the Win32 ABC glyph-width record, with only the middle width abcB unsigned.
 */
namespace Native
{
  internal struct ABC
  {
    public int abcA;
    public uint abcB;
    public int abcC;
  }
}

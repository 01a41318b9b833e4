using System;
using System.Runtime.InteropServices;

namespace Native
{
  // The Win32 entries the imaging renderers (018_DalledorImaging, 020_Dalledor) and the GDI display
  // widget (015_Dalledor) call by name. The classes are partial, as in 048_Dalledor/src/Native/Win32.cs.

  /// <summary>
  /// A rectangle in the layout of the Win32 RECT structure: edges, with Right and Bottom exclusive.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  struct RECT
  {
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;

    public RECT(int left, int top, int right, int bottom)
    {
      Left = left;
      Top = top;
      Right = right;
      Bottom = bottom;
    }
  }

  /// <summary>
  /// The Win32 PAINTSTRUCT that BeginPaint fills and EndPaint takes back.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  struct PAINTSTRUCT
  {
    public IntPtr hdc;
    public bool fErase;
    public RECT rcPaint;
    public bool fRestore;
    public bool fIncUpdate;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public byte[] rgbReserved;
  }

  /// <summary>
  /// Raster operation codes of the blit functions.
  /// </summary>
  enum RasterOperation : uint
  {
    SRCCOPY = 0x00CC0020,
  }

  /// <summary>
  /// RedrawWindow flags.
  /// </summary>
  [Flags]
  enum RDW : uint
  {
    INVALIDATE = 0x0001,
  }

  static partial class Gdi32
  {
    [DllImport("gdi32.dll")]
    public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

    [DllImport("gdi32.dll")]
    public static extern bool DeleteDC(IntPtr hdc);

    [DllImport("gdi32.dll", SetLastError = true)]
    public static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO256 pbmi, DibUsage usage, out IntPtr ppvBits, IntPtr hSection, uint offset);

    [DllImport("gdi32.dll")]
    public static extern bool BitBlt(IntPtr hdc, int x, int y, int cx, int cy, IntPtr hdcSrc, int x1, int y1, RasterOperation rop);

    [DllImport("gdi32.dll")]
    public static extern bool StretchBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSrc, int xSrc, int ySrc, int wSrc, int hSrc, RasterOperation rop);

    [DllImport("gdi32.dll")]
    public static extern StretchBltMode SetStretchBltMode(IntPtr hdc, StretchBltMode mode);

    [DllImport("gdi32.dll")]
    public static extern unsafe int StretchDIBits(IntPtr hdc, int xDest, int yDest, int destWidth, int destHeight, int xSrc, int ySrc, int srcWidth, int srcHeight, byte* bits, ref BITMAPINFO256 bmi, DibUsage usage, RasterOperation rop);

    /// <summary>
    /// The form for true-colour bits, whose BITMAPINFO carries no colour table.
    /// </summary>
    [DllImport("gdi32.dll")]
    public static extern unsafe int StretchDIBits(IntPtr hdc, int xDest, int yDest, int destWidth, int destHeight, int xSrc, int ySrc, int srcWidth, int srcHeight, byte* bits, ref BITMAPINFOHEADER bmi, DibUsage usage, RasterOperation rop);
  }

  static partial class User32
  {
    [DllImport("user32.dll")]
    public static extern int FillRect(IntPtr hdc, ref RECT lprc, IntPtr hbr);

    [DllImport("user32.dll")]
    public static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

    [DllImport("user32.dll")]
    public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, RDW flags);

    [DllImport("user32.dll")]
    public static extern IntPtr BeginPaint(IntPtr hWnd, out PAINTSTRUCT lpPaint);

    [DllImport("user32.dll")]
    public static extern bool EndPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);
  }
}

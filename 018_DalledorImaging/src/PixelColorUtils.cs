/*
 * Inlined per-pixel helpers for color conversion. They cover fixed-point luma from RGB or BGR
 * bytes, clamping to a byte, widening 5- and 6-bit channels, ceiling division, rounding up to a
 * multiple, and filling a rectangle of bytes.
 */
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging
{
   internal static class PixelColorUtils
   {
      /// <summary>
      /// The three weights below sum to 16384, which is 1 &lt;&lt; 14, so 255,255,255 weighted and
      /// shifted right by 14 gives exactly 255.
      /// </summary>
      private const int RShiftAmount = 14;
      private const int RK = 0x1333;
      private const int GK = 0x25C3;
      private const int BK = 0x070A;

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public static byte RGB24toY8(byte r, byte g, byte b)
      {
         return (byte)((r * RK + g * GK + b * BK) >> RShiftAmount);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public static ushort RGB24toY16(byte r, byte g, byte b)
      {
         // Shifting by 6 instead of 14 yields 16 bits: white gives 255 * 16384 >> 6 = 65280, not
         // 65535.
         return (ushort)((r * RK + g * GK + b * BK) >> (RShiftAmount - 8));
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public unsafe static byte BGR24toY8(byte* bgr)
      {
         // Reads three bytes in blue, green, red order, so the blue weight applies to bgr[0].
         return (byte)((bgr[0] * BK + bgr[1] * GK + bgr[2] * RK) >> RShiftAmount);
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public static byte ClampToByteRange(int value)
      {
         // Example: -5 gives 0, 300 gives 255 and 128 stays 128.
         return (byte)(value < 0xFF ? value > 0 ? value : 0 : 0xFF);
      }

      /// <summary>
      /// Scales a 5-bit channel of a 16-bit pixel to 0..255: 31 gives 255.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public static byte Expand5(byte value)
      {
         // Input must be below 32, since higher bits are lost in the byte cast; 16 gives 128 | 4 =
         // 132.
         return (byte)((value << 3) | (value >> 2));
      }

      /// <summary>
      /// Scales the 6-bit green channel of a 5-6-5 pixel to 0..255: 63 gives 255.
      /// </summary>
      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public static byte Expand6(byte value)
      {
         return (byte)((value << 2) | (value >> 4));
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public static int Reduce(int n, int k)
      {
         // Ceiling division for positive k: Reduce(5, 2) = 3 and Reduce(4, 2) = 2.
         return (n + (k - 1)) / k;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      public static int Align(int n, int align)
      {
         // Rounds n up to a multiple of align: Align(10, 4) = 10 + 2 % 4 = 12 and Align(12, 4) =
         // 12 + 4 % 4 = 12.
         return n + (align - n % align) % align;
      }

      public static unsafe void Fill(byte* ptr, int stride, int width, int height, byte value)
      {
         // Walks height rows spaced stride bytes apart and writes width bytes in each; a height of
         // 0 writes nothing.
         for (byte* end = ptr + stride*height; end != ptr; ptr += stride)
            for (byte* p = ptr, rowEnd = ptr + width; rowEnd != p; ++p)
               *p = value;
      }
   }
}

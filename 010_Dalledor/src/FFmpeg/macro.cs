/*
 * Inlined helpers that build integer error codes and four-byte tags.
 */
using System.Runtime.CompilerServices;

#pragma warning disable IDE1006

namespace FFmpeg
{
    internal static class macro
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int AVERROR(int e)
        {
            // Negates the error number, so AVERROR(5) gives -5 and failures read as negative
            // results.
            return -e;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int MKTAG(byte a, byte b, byte c, byte d)
        {
            // Packs a into the lowest byte and d into the highest; MKBETAG reverses this order.
            return a | (b << 8) | (c << 16) | (d << 24);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int MKBETAG(byte a, byte b, byte c, byte d)
        {
            return d | (c << 8) | (b << 16) | (a << 24);
        }
    }
}

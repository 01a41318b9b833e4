/*
 * Holds one pixel in YUV form as three bytes and converts it from RGB with fixed weights. Equality
 * compares all three bytes, and the hash packs them into one integer.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ColorYUV : IEquatable<ColorYUV>
    {
        [NonSerialized, NotNull]
        public static readonly ImageDataFormat DataFormat = ImageDataFormat.IYU2;

        // Fields
        public byte U;
        public byte Y;
        public byte V;

        public static ColorYUV FromRGB(byte r, byte g, byte b)
        {
            return new ColorYUV(new Color24(r, g, b));
        }

        public ColorYUV(byte y, byte u, byte v)
        {
            U = u;
            Y = y;
            V = v;
        }

        public ColorYUV(Color24 color)
        {
            byte r = color.R;
            byte g = color.G;
            byte b = color.B;

            // The weights sum to 1, so Y cannot exceed 255 and needs no clamping; the cast
            // truncates rather than rounds.
            Y = (byte)(0.299 * r + 0.587 * g + 0.114 * b);
            // U and V are often negative, so they are offset by 128 and clamped to the byte range. Example: pure
            // red (255,0,0) gives Y of about 76.
            U = PixelColorUtils.ClampToByteRange((int)(-0.14713 * r - 0.28886 * g + 0.436 * b + 128));
            // For pure red, U is about -37.5+128, truncated to 90. V is about 156.8+128=284.8,
            // truncated to 284 and clamped to 255.
            V = PixelColorUtils.ClampToByteRange((int)(0.615 * r - 0.51499 * g - 0.10001 * b + 128));
        }

        public static bool operator !=(ColorYUV left, ColorYUV right)
        {
            return left.U != right.U || left.Y != right.Y || left.V != right.V;
        }

        public static bool operator ==(ColorYUV left, ColorYUV right)
        {
            return left.U == right.U && left.Y == right.Y && left.V == right.V;
        }

        public override string ToString()
        {
            return string.Format("Y={0}; U={1}; V={2}", Y, U, V);
        }

        #region IEquatable<ColourYUV> Members

        public override bool Equals(object obj)
        {
            if (obj is ColorYUV)
            {
                ColorYUV colour = (ColorYUV)obj;
                return this == colour;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Y, U and V each take their own 8-bit slot, so different values always give different
            // hashes, consistent with ==.
            return (Y << 16) | (U << 8) | V;
        }

        public bool Equals(ColorYUV other)
        {
            return this == other;
        }

        #endregion IEquatable<ColourYUV> Members
    }
}

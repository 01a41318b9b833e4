/*
 * A three-byte colour whose fields lie in memory as B, G, R with no padding, which matches the
 * BGR24 format it reports. Equality and hashing compare all three channels.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Color24 : IEquatable<Color24>
    {
        [NonSerialized]
        [NotNull]
        public static readonly ImageDataFormat DataFormat = ImageDataFormat.BGR24;

        [NonSerialized]
        public static readonly Color24 Black = new Color24(0, 0, 0);

        [NonSerialized]
        public static readonly Color24 White = new Color24(255, 255, 255);

        [NonSerialized]
        public static readonly Color24 Red = new Color24(255, 0, 0);

        [NonSerialized]
        public static readonly Color24 Green = new Color24(0, 255, 0);

        [NonSerialized]
        public static readonly Color24 Blue = new Color24(0, 0, 255);



        public Byte B;

        public Byte G;

        public Byte R;

        /// <summary>
        /// Computed from R, G and B by PixelColorUtils on every read and never stored.
        /// </summary>
        public Byte Y => PixelColorUtils.RGB24toY8(R, G, B);



        public Color24(Byte r, Byte g, Byte b)
        {
            R = r;
            G = g;
            B = b;
        }
        public Color24(Byte color)
        {
            R = color;
            G = color;
            B = color;
        }
        /// <summary>
        /// Reads the value as 0xRRGGBB and ignores the top byte. Example: 0x12FF8000 gives R = 255,
        /// G = 128, B = 0.
        /// </summary>
        public Color24(UInt32 color)
        {
            R = (Byte)((color >> 16) & 0xFF);
            G = (Byte)((color >> 8) & 0xFF);
            B = (Byte)(color & 0xFF);
        }
        /// <summary>
        /// Same layout as the unsigned constructor; for a negative value the sign bits fall into
        /// the top byte, which is masked off.
        /// </summary>
        public Color24(Int32 color)
        {
            R = (Byte)((color >> 16) & 0xFF);
            G = (Byte)((color >> 8) & 0xFF);
            B = (Byte)(color & 0xFF);
        }



        public static Boolean operator != (Color24 left, Color24 right) => left.B != right.B ||
                                                                           left.G != right.G ||
                                                                           left.R != right.R;
        public static Boolean operator == (Color24 left, Color24 right) => left.B == right.B &&
                                                                           left.G == right.G &&
                                                                           left.R == right.R;



        /// <summary>
        /// Returns R, G, B; the reversed form gives B, G, R, the same order as the fields in
        /// memory.
        /// </summary>
        public Byte[] ToByteArray() => new Byte[3] { R, G, B };
        public Byte[] ToReversedByteArray() => new Byte[3] { B, G, R };

        public override String ToString() => $"R={R}; G={G}; B={B}";
        public override Boolean Equals(Object obj)
        {
            // Only a boxed Color24 can be equal; any other object, or null, gives false.
            if(obj is Color24)
            {
                Color24 c = (Color24)obj;
                return (this == c);
            }
            return false;
        }
        /// <summary>
        /// Packs the channels the way the integer constructors unpack them, so new
        /// Color24(c.GetHashCode()) == c and two distinct colours never share a hash.
        /// </summary>
        public override Int32 GetHashCode() => (R << 16) | (G << 8) | B;
        public Boolean Equals(Color24 other) => this == other;
    }
}

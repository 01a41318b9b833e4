/*
 * Wraps an SRVariant together with the width and height of the frame it came from, and a zone id
 * that callers can set later.
 */
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Algorithms
{
    /// <summary>
    /// useful wraper for <see cref="SRVariant"/> to prevent SR re-using
    /// </summary>
    public sealed class PlateVariant
    {
        /// <summary>
        /// One shared empty array, so returning no variants allocates nothing.
        /// </summary>
        [NotNull]
        public static readonly PlateVariant[] NoVariants = Preallocated<PlateVariant>.EmptyArray;

        public PlateVariant(SRVariant variant, int frameWidth, int frameHeight)
        {
            Verify.Argument.IsNotNull(variant, nameof(variant));

            Variant = variant;
            FrameWidth = frameWidth;
            FrameHeight = frameHeight;
        }

        public override string ToString()
        {
            return string.Format("{0}, frame size: {1} x {2}, zoneId: {3}", Variant, FrameWidth, FrameHeight, ZoneId);
        }

        public SRVariant Variant { get; }

        public int FrameWidth { get; }

        public int FrameHeight { get; }

        /// <summary>
        /// Stays -1 until a caller assigns it; Decision compares this value with the zone number
        /// when it picks the best variant.
        /// </summary>
        public int ZoneId { get; set; } = -1;
    }
}

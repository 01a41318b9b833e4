/*
 * Two lazily created bitmaps, built by Utility.LazyLoadBitmap from the named resources on the
 * first Value read and cached afterwards.
 */
using System.Drawing;


namespace Recar2.Controls.Stencils;

internal static class IsrStenciResources {
    public static Lazy<Bitmap> SvgIsrFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.IsrFlag.png");

    public static Lazy<Bitmap> SvgIsrSymbol { get; } = Utility.LazyLoadBitmap("Recar2.Resources.IsrSymbol.png");
}

/*
 * Holds a Lazy flag bitmap from Utility.LazyLoadBitmap, so the bitmap is created only when Value
 * is first read.
 */
namespace Recar2.Controls.Stencils
{
    using System;
    using System.Drawing;

    internal static class TjStencilResources
    {
        public static Lazy<Bitmap> SvgTjFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.TjFlag.png");
    }
}

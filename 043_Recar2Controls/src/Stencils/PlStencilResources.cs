/*
 * Exposes the hologram bitmap, created from the named resource on first Value read.
 */
namespace Recar2.Controls.Stencils
{
    using System;
    using System.Drawing;

    internal static class PlStencilResources
    {
        public static Lazy<Bitmap> SvgPlHologram { get; } = Utility.LazyLoadBitmap("Recar2.Resources.PlHologram.png");
    }
}

/*
 * Holds two bitmaps that are loaded from embedded resources on first Value access and shared by
 * every stencil that draws them.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal static class KrStencilResources
{
    public static Lazy<Bitmap> SvgKrJamosForTaxi { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.JamosForTaxi.png");

    public static Lazy<Bitmap> SvgKrJamosForBus { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.JamosForBus.png");
}

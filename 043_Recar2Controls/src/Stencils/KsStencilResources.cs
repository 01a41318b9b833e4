using System;
using System.Drawing;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Emblem image for the Kosovo plates, loaded on first use.
/// </summary>
internal static class KsStencilResources
{
    public static Lazy<Bitmap> KosovoGerb { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.KosovoGerb.png");
}

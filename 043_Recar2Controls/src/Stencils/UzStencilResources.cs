/*
 * Holds the flag bitmap, loaded once from the embedded resources on first use.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal static class UzStencilResources
{
    public static Lazy<Bitmap> SvgUzFlag { get; } = Utility.LazyLoadBitmap($"Recar2.Resources.UzFlag.png");
}

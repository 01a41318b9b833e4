/*
 * Lazily loads the flag image from a named resource on first Value access.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal static class UgStencilResources
{
    public static Lazy<Bitmap> SvgUgFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.UgFlag.png");
}

/*
 * Lazily loads the two emblem images drawn on bordered single-line plates, each from a named
 * resource on first use.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal static class UsStencilResources
{
    public static Lazy<Bitmap> SvgMassachusetts { get; } = Utility.LazyLoadBitmap("Recar2.Resources.Massachusetts.png");
    public static Lazy<Bitmap> SvgMassachusettsText { get; } = Utility.LazyLoadBitmap("Recar2.Resources.MassachusettsText.png");
}

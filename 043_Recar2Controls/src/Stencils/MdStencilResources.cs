/*
 * Exposes four embedded bitmaps, each loaded on first Value access and then shared. MdStencilImpl
 * changes their resolution before each draw.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal static class MdStencilResources
{
    public static Lazy<Bitmap> SvgMdFlag { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.MdFlag.png");

    public static Lazy<Bitmap> SvgMdCoatOfArms { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.MdCoatOfArms.png");

    public static Lazy<Bitmap> SvgMdHologram1 { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.MdHologram1.png");

    public static Lazy<Bitmap> SvgMdHologram2 { get; } =
        Utility.LazyLoadBitmap("Recar2.Resources.MdHologram2.png");
}

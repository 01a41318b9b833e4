/*
 * Holds a Lazy flag bitmap from Utility.LazyLoadBitmap; TmStencilImpl reads Value only when it
 * draws a bordered plate without the moon flag.
 */
namespace Recar2.Controls.Stencils
{
    using System;
    using System.Drawing;

    internal static class TmStencilResources
    {
        public static Lazy<Bitmap> SvgTmFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.TmFlag.jpg");
    }
}

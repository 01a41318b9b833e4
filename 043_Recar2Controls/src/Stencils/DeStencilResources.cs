/*
 * Two bitmaps that Utility.LazyLoadBitmap creates on first Value access; BaseDeStencilImpl draws
 * them as holograms.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal static class DeStencilResources
    {
		public static Lazy<Bitmap> SvgDeHologram { get; } = Utility.LazyLoadBitmap("Recar2.Resources.DeHologram1.png");
		public static Lazy<Bitmap> SvgDeHologram1 { get; } = Utility.LazyLoadBitmap("Recar2.Resources.DeHologram2.png");
	}
}

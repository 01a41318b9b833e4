/*
 * Loads the embedded symbol bitmap on the first access to Value.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal static class MeStencilResources
{
	public static Lazy<Bitmap> SvgMeSymbol { get; } = Utility.LazyLoadBitmap("Recar2.Resources.SvgMeSymbol.png");
}

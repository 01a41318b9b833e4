/*
 * Two bitmaps created through Utility.LazyLoadBitmap from embedded resources; each is loaded on
 * first Value access and then shared.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Ресурсы для трафарета МНГ
/// </summary>
static class MngStencilResources
{
    public static Lazy<Bitmap> SvgMngSymbol { get; } = Utility.LazyLoadBitmap("Recar2.Resources.MNG.png");
    public static Lazy<Bitmap> SvgMngAbbreviation { get; } = Utility.LazyLoadBitmap("Recar2.Resources.MNGSymbol.png");
}

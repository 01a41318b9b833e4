/*
 * Keeps the bitmaps used by Ae stencils as static lazy values. Each property holds the
 * Lazy<Bitmap> that Utility.LazyLoadBitmap returns for one resource name, created once by the
 * static initializer. A Lazy produces its value on first Value access and returns that same
 * instance on every later read.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal static class AeStencilResources
    {
        public static Lazy<Bitmap> SvgExportSymbol { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ExportAe.png");

        public static Lazy<Bitmap> SvgForegroundBlackDubai { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ForegraundBlackDubai.png");

        public static Lazy<Bitmap> SvgForegroundBlackSymbol { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ForegraundBlackSymbol.png");

        public static Lazy<Bitmap> SvgForegroundWhiteDubai { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ForegraundWhiteDubai.png");

        public static Lazy<Bitmap> SvgForegroundWhiteSymbol { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ForegraundWhiteSymbol.png");

        public static Lazy<Bitmap> SvgForegroundWhiteSymbolAD { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ForegraundWhiteSymbolAD.png");

        public static Lazy<Bitmap> ForegroundWhiteSymbolUAE { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ForegraundWhiteSymbolUAE.png");
    }
}

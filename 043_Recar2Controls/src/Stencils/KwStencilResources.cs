/*
 * Holds three bitmaps, each created by Utility.LazyLoadBitmap from the named resource on the first
 * read of Value and reused after that.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    static class KwStencilResources
    {
        public static Lazy<Bitmap> SvgArSymbKuwait { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ArSymbKuwait.png");
        public static Lazy<Bitmap> SvgEnSymbKuwaitHor { get; } = Utility.LazyLoadBitmap("Recar2.Resources.EnSymbKuwaitHor.png");
        public static Lazy<Bitmap> SvgEnSymbKuwaitVer { get; } = Utility.LazyLoadBitmap("Recar2.Resources.EnSymbKuwaitVer.png");
    }
}

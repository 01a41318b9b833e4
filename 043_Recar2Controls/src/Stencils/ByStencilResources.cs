/*
 * Holds four embedded PNG bitmaps, each loaded through Utility.LazyLoadBitmap on first access to
 * Value and then shared by every ByStencilImpl, which sets its resolution before drawing.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    static class ByStencilResources
    {
        public static Lazy<Bitmap> SvgByFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ByFlag.png");
        public static Lazy<Bitmap> SvgNewPALPerson { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ByEmblem1996.png");
        public static Lazy<Bitmap> SvgOldPALPerson { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ByEmblem1992.png");
        public static Lazy<Bitmap> SvgTransit { get; } = Utility.LazyLoadBitmap("Recar2.Resources.ByTransit.png");
    }
}

/*
 * Exposes three embedded image resources as Lazy<Bitmap> properties, so each bitmap is created on
 * the first read of Value and shared afterwards; BaseQaStencilImpl draws SvgQaWordBlack.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal static class QaStencilResources
    {
        public static Lazy<Bitmap> SvgQaSymbol { get; } =
            Utility.LazyLoadBitmap("Recar2.Resources.QaSymbol.png");
        
        public static Lazy<Bitmap> SvgQaWordBlack { get; } =
            Utility.LazyLoadBitmap("Recar2.Resources.QaWordBlack.png");
        
        public static Lazy<Bitmap> SvgQaWordWhite { get; } =
            Utility.LazyLoadBitmap("Recar2.Resources.QaWordWhite.png");
    }
}

/*
 * Carries construction options for BaseQaStencilImpl: a white background, black foreground and
 * border, and 12 by 17 letters by default. The static brushes are the System.Drawing Brushes
 * instances themselves, so WhiteBackgroundBrush and WhiteBorderBrush are the same object, and the
 * stencil's reference check against Brushes.White applies to the default background. Segments and
 * ForegroundColor keep their default values unless set.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class QaStencilParameters
    {
        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
        public Color ForegroundColor { get; set; }
        public SizeF LetterSize { get; set; }
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public static Brush BlackForegroundBrush { get; } = Brushes.Black;
        public static Brush BlackBackgroundBrush { get; } = Brushes.Black;
        public static Brush WhiteForegroundBrush { get; } = Brushes.White;
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
        public static Brush WhiteBorderBrush { get; } = Brushes.White;
        public static Brush BlackBorderBrush { get; } = Brushes.Black;
        public static SizeF DefaultSizeLetter { get; } = new SizeF(12F, 17F);

        public QaStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            LetterSize = DefaultSizeLetter;
        }
    }
}

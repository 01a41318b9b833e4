/*
 * Holds the settings that each TM registration passes to TmStencilImpl, which copies them in its
 * constructor. The static members are a shared palette and a default letter size.
 */
namespace Recar2.Controls.Stencils
{
    using System.Collections.Generic;
    using System.Drawing;

    internal class TmStencilParameters
    {
        public static Brush GreenBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(9, 172, 117));

        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(229, 216, 60));

        public static Brush BlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(20, 90, 141));

        public static Brush BlackForegroundBrush { get; } = Brushes.Black;

        public static Brush WhiteForegroundBrush { get; } = Brushes.White;

        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

        public static Brush WhiteBorderBrush { get; } = Brushes.White;

        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public SizeF LetterSize { get; set; }

        public bool IsInvertPlate { get; set; }

        public bool IsMoonFlagPresent { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// The defaults are a white background, a black foreground and border, and a 12 by 17
        /// letter size. The white default is Brushes.White itself, which TmStencilImpl swaps for a
        /// grey gradient. Registrations override members through object initializers, which run
        /// after this constructor.
        /// </summary>
        public TmStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            LetterSize = DefaultSizeLetter;
        }
    }
}

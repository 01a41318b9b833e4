/*
 * Carries the look and layout settings that each TJ registration passes to BaseTjStencilImpl:
 * three brushes, a colour, three boolean switches, a letter size and the segment list. The static
 * brushes form a shared palette that the registrations pick from.
 */
namespace Recar2.Controls.Stencils
{
    using System.Collections.Generic;

    using System.Drawing;

    internal class TjStencilParameters
    {
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

        public static Brush WhiteForegroundBrush { get; } = Brushes.White;

        public static Brush BlackForegroundBrush { get; } = Brushes.Black;

        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        /// <summary>
        /// Built once when the type is initialized and shared by every stencil that uses it. The
        /// Brushes members, by contrast, come straight from System.Drawing.
        /// </summary>
        public static Brush PurpleBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(44, 0, 157));

        public static Brush GreenBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(22, 162, 113));

        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 190, 29));

        public static Brush RedBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(242, 25, 36));

        public static Brush LigthForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 1));

        public static Brush BlackBackgroundBrush { get; } = Brushes.Black;

        public static Brush WhiteBorderBrush { get; } = Brushes.White;

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public bool IsRegionLine { get; set; }

        public bool IsFlag { get; set; }

        public bool IsTransit { get; set; }

        public SizeF LetterSize { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// The defaults are a white background, a black foreground and a black border. The object
        /// initializers in the registrations run after this constructor and override only the
        /// members they name. LetterSize gets no default here, so it stays an empty SizeF unless a
        /// registration sets it.
        /// </summary>
        public TjStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
        }
    }
}

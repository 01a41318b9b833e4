/*
 * Carries the appearance and layout options for an OS stencil. The constructor sets the defaults:
 * white background, black foreground and border, 12×17 letters, black colour and both region-line
 * options off. The static brushes and sizes are created once and shared by every user, and callers
 * override individual properties, as OsStencils does through object initializers.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class OsStencilParameters
    {
        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public bool IsRegionLine { get; set; }

        public bool IsRegionLineWithSeparator { get; set; }

        public SizeF LetterSize { get; set; }

        public bool IsFlagPresent { get; set; }

        public bool IsRSOGlyphs { get; set; }

        public bool IsRightRegionLine { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// Each read of the three flag brushes creates and returns a new SolidBrush; none of them
        /// is cached.
        /// </summary>
        public Brush FlagOsWhiteBrush { get { return new SolidBrush(Color.White); } }

        public Brush FlagOsRedBrush { get { return new SolidBrush(Color.Red); } }

        public Brush FlagOsYellowBrush { get { return new SolidBrush(Color.FromArgb(255, 223, 0)); } }

        public OsStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;

            LetterSize = DefaultSizeLetter;
            ForegroundColor = Color.Black;
            IsRegionLineWithSeparator = false;
            IsRegionLine = false;
        }
        public static Brush BlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 128, 255));

        public static Brush BlackForegroundBrush { get; } = Brushes.Black;

        public static Brush WhiteForegroundBrush { get; } = Brushes.White;

        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

        public static Brush GrayBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(240, 240, 240));

        public static Brush WhiteBorderBrush { get; } = Brushes.White;

        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(243, 188, 3));

        public static SizeF SmallSizeLetter { get; } = new SizeF(15, 22);

        public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);
    }
}

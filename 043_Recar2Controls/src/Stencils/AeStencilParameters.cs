/*
 * Holds the mutable settings an Ae stencil is built from. The constructor sets a black-on-white
 * look with a 12x17 letter size, and registrations override only what differs. Segments stays null
 * and FlagType stays at its zero value until set.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class AeStencilParameters
    {
        public AeStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            LetterSize = DefaultSizeLetter;
            ForegroundColor = Color.Black;
        }

        /// <summary>
        /// Created once and shared by every parameters object that uses it.
        /// </summary>
        public static Brush BlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(36, 112, 206));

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

        public AeFlagType FlagType { get; set; }

        public bool IsRegionLine { get; set; }

        public SizeF LetterSize { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }
    }
}

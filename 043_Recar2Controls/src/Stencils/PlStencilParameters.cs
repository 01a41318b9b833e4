/*
 * Supplies brushes, the segment pattern and the flag switch to BasePlStencilImpl, defaulting to a
 * white background, black characters and border, and the flag shown.
 */
using Dalledor;
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class PlStencilParameters
    {
        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public SizeF LetterSize { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public bool IsEuFlagPresent { get; set; }

        public PlStencilParameters()
        {
            // BasePlStencilImpl compares this background against Brushes.White by reference and
            // replaces a match with a gradient fill.
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;

            IsEuFlagPresent = true;
        }

        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

        public static Brush BlackForegroundBrush { get; } = Brushes.Black;

        public static Brush BlackBorderBrush { get; } = Brushes.Black;
    }
}

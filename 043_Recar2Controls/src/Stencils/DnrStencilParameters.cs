/*
 * Holds the settings DnrStencilImpl copies in its constructor. The defaults are white background,
 * black foreground and border, 12 by 17 letters and a region line; the flag is off and Segments is
 * null until the caller sets them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    /// <summary>
    /// Параметры для реализации трафарета ДНР.
    /// </summary>
    internal class DnrStencilParameters
    {
        public Boolean IsFlagPresent { get; set; }
        public Boolean IsRegionLine { get; set; }
        public SizeF LetterSize { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        public Brush BackgroundBrush { get; set; }
        public Brush ForegroundBrush { get; set; }
        public Brush BorderBrush     { get; set; }

        public static Brush BlackForegroundBrush { get; } = Brushes.Black;
        /// <summary>
        /// The same Brushes.White instance that DnrStencilImpl checks by reference to switch to its
        /// gradient.
        /// </summary>
        public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
        public static Brush BlackBorderBrush     { get; } = Brushes.Black;
        public static SizeF DefaultSizeLetter    { get; } = new SizeF(12f, 17f);

        public DnrStencilParameters()
        {
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush     = BlackBorderBrush;
            LetterSize      = DefaultSizeLetter;
            IsRegionLine = true;
        }
    }
}

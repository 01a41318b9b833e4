/*
 * Holds mutable settings passed to the plate stencils' constructors, plus a shared palette of
 * static brushes. A new instance starts with a white background, black foreground and border, no
 * flag and null Segments, so callers set Segments before building a stencil.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class CISStencilParameters
    {
        public CISStencilParameters()
        {
            // The default is the Brushes.White instance itself, which the stencils find by
            // reference and replace with a gradient.
            BackgroundBrush = WhiteBorderBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            IsEuFlagPresent = false;
        }

        #region Properties

        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 209, 1));
        public static Brush DarkBlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 1, 31));
        public static Brush GreenBagroundBrush { get; } = new SolidBrush(Color.FromArgb(4, 135, 130));
        public static Brush BlueBagroundBrush { get; } = new SolidBrush(Color.FromArgb(30, 99, 158));
        public static Brush SkyBagroundBrush { get; } = new SolidBrush(Color.FromArgb(124, 188, 236));
        public static Brush BlackForegroundBrush { get; } = Brushes.Black;
        public static Brush WhiteForegroundBrush { get; } = Brushes.White;
        public static Brush WhiteBorderBrush { get; } = Brushes.White;
        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// If it is left null, stencils give an empty sample plate and Validate returns false.
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        #endregion
    }
}

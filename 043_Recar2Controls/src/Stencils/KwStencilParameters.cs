/*
 * Holds the settings passed to a Kuwait stencil constructor. A new instance has a black foreground
 * and border, a white background, black as the foreground colour and a 12 by 17 letter size.
 * Segments starts null, and callers such as KwStencils set it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
    internal class KwStencilParameters
    {
        #region Fields

        static readonly Brush s_BlackForegroundBrush = Brushes.Black;
        static readonly Brush s_WhiteBackgroundBrush = Brushes.White;
        static readonly Brush s_BlackBorderBrush = Brushes.Black;
        /// <summary>
        /// The size used for non-digit glyphs unless a caller overrides it.
        /// </summary>
        static readonly SizeF s_DefaultSizeLetter = new SizeF(12, 17);

        #endregion

        #region Properties


        public Brush BackgroundBrush { get; set; }

        public Brush ForegroundBrush { get; set; }

        public Brush BorderBrush { get; set; }

        public Color ForegroundColor { get; set; }

        public SizeF LetterSize { get; set; }

        public IReadOnlyList<PlateSegment> Segments { get; set; }

        #endregion

        #region Constructors

        public KwStencilParameters()
        {
            // This shared Brushes.White object is the one BaseKwStencilImpl checks by reference
            // before swapping in its gradient.
            BackgroundBrush = WhiteBackgroundBrush;
            ForegroundBrush = BlackForegroundBrush;
            BorderBrush = BlackBorderBrush;
            LetterSize = DefaultSizeLetter;
            ForegroundColor = Color.Black;
        }

        #endregion

        #region Static Methods

        public static Brush BlackForegroundBrush
        {
            get { return s_BlackForegroundBrush; }
        }

        public static Brush WhiteBackgroundBrush
        {
            get { return s_WhiteBackgroundBrush; }
        }

        public static Brush BlackBorderBrush
        {
            get { return s_BlackBorderBrush; }
        }

        public static SizeF DefaultSizeLetter => s_DefaultSizeLetter;
        #endregion
    }
}

using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
	/// <summary>
	/// Stencil parameters
	/// </summary>
	internal class EUStencilParameters
    {
        /// <summary>
        /// Brush for border and background filling
        /// </summary>
        public Brush BackgroundBrush { get; set; }

        /// <summary>
        /// Brush for foreground filling
        /// </summary>
        public Brush ForegroundBrush { get; set; }

        /// <summary>
        /// Border brush
        /// </summary>
        public Brush BorderBrush { get; set; }

        /// <summary>
        /// Copied by no stencil constructor shown; only the brushes affect drawing.
        /// </summary>
        public Color ForegroundColor { get; set; }

		/// <summary>
		/// European Union flag
		/// </summary>
		public bool IsEuFlagPresent { get; set; }

        /// <summary>
        /// Plate segments
        /// </summary>
        public IReadOnlyList<PlateSegment> Segments { get; set; }

        /// <summary>
        /// Yellow background
        /// </summary>
        public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 209, 1));

        /// <summary>
        /// Dark blue background brush
        /// </summary>
        public static Brush DarkBlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 1, 31));

        /// <summary>
        /// Green background brush
        /// </summary>
        public static Brush GreenBagroundBrush { get; } = new SolidBrush(Color.FromArgb(4, 135, 130));

        /// <summary>
        /// Blue background brush
        /// </summary>
        public static Brush BlueBagroundBrush { get; } = new SolidBrush(Color.FromArgb(30, 99, 158));

        /// <summary>
        /// Sky blue background brush
        /// </summary>
        public static Brush SkyBagroundBrush { get; } = new SolidBrush(Color.FromArgb(124, 188, 236));

        /// <summary>
        /// Black foreground brush
        /// </summary>
        public static Brush BlackForegroundBrush { get; } = Brushes.Black;

        /// <summary>
        /// White foreground brush
        /// </summary>
        public static Brush WhiteForegroundBrush { get; } = Brushes.White;

        /// <summary>
        /// White border brush
        /// </summary>
        public static Brush WhiteBorderBrush { get; } = Brushes.White;

        /// <summary>
        /// Black border brush
        /// </summary>
        public static Brush BlackBorderBrush { get; } = Brushes.Black;

        /// <summary>
        /// .ctor
        /// </summary>
        public EUStencilParameters()
        {
            // Defaults to the shared Brushes.White instance, which the stencils recognise by
            // reference and replace with a gradient.
            BackgroundBrush = WhiteBorderBrush;
            ForegroundBrush = BlackForegroundBrush;
            // A non-null border brush is what turns on the inner background and the flag.
            BorderBrush = BlackBorderBrush;
            // Flag on by default. It is drawn only while BorderBrush is also non-null.
            IsEuFlagPresent = true;
        }
    }
}

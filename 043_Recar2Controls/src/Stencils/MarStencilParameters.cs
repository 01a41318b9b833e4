/*
 * Carries the brushes and segment layout handed to a stencil constructor. A new instance starts
 * with the shared white background and separate black foreground and border brushes, while
 * Segments stays null until the caller sets it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils {

	internal class MarStencilParameters {

		public Brush BackgroundBrush { get; set; }
		public Brush ForegroundBrush { get; set; }
		public Brush BorderBrush { get; set; }


		public Color ForegroundColor { get; set; }

		public IReadOnlyList<PlateSegment> Segments { get; set; }

		public MarStencilParameters() {
			BackgroundBrush = WhiteBackgroundBrush;
			ForegroundBrush = BlackForegroundBrush;
			BorderBrush = BlackBorderBrush;
		}

		public static Brush WhiteBackgroundBrush { get; } =  Brushes.White;
		public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
		public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));


	}
}

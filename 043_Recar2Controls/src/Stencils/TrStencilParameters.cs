/*
 * A mutable settings holder passed to BaseTrStencilImpl. By default it has a white background,
 * black text and border, the flag shown, and no segments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
	internal class TrStencilParameters
	{
		/// <summary>
		/// These return shared instances; BaseTrStencilImpl checks the background against
		/// Brushes.White by reference, so keeping this default gives the gradient fill.
		/// </summary>
		public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
		public static Brush BlackForegroundBrush { get; } = Brushes.Black;
		public static Brush BlackBorderBrush { get; } = Brushes.Black;

		public Boolean IsEuFlagPresent { get; set; }

		public Brush BackgroundBrush { get; set; }
		public Brush ForegroundBrush { get; set; }
		public Brush BorderBrush { get; set; }
		public Color ForegroundColor { get; set; }

		/// <summary>
		/// A null list leaves the stencil with no positions, an empty sample and validation that
		/// always fails.
		/// </summary>
		public IReadOnlyList<PlateSegment> Segments { get; set; }

		public TrStencilParameters()
		{
			BackgroundBrush = WhiteBackgroundBrush;
			ForegroundBrush = BlackForegroundBrush;
			BorderBrush = BlackBorderBrush;
			IsEuFlagPresent = true;
		}
	}
}

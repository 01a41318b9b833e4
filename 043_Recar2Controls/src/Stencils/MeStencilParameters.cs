/*
 * Holds settings for a stencil. The defaults are the shared white background, a black foreground
 * and border, and the flag turned on.
 */
using System.Collections.Generic;
using System.Drawing;
using Dalledor;

namespace Recar2.Controls.Stencils;

internal class MeStencilParameters
{
	/// <summary>
	/// This is the shared instance itself. BaseMeStencilImpl compares against it by reference to
	/// switch to a gradient.
	/// </summary>
	public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
	public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
	public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));

	public Brush BackgroundBrush { get; set; }
	public Brush ForegroundBrush { get; set; }
	public Brush BorderBrush { get; set; }

	public Color ForegroundColor { get; set; }

	public bool IsEuFlagPresent { get; set; }

	public IReadOnlyList<PlateSegment> Segments { get; set; }

	public MeStencilParameters()
	{
		BackgroundBrush = WhiteBackgroundBrush;
		ForegroundBrush = BlackForegroundBrush;
		BorderBrush = BlackBorderBrush;

		IsEuFlagPresent = true;
	}
}

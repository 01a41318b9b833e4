/*
 * Holds the brushes, flag switch and segment layout that BaseHuStencilImpl copies in its
 * constructor. By default the background is the exact Brushes.White instance, which the stencil
 * replaces with a gradient; foreground and border are black, and the flag is shown.
 */
using System.Collections.Generic;
using System.Drawing;

using Recar2.Controls.Stencils;

namespace Recar2.Controls.Stencils;

internal class HuStencilParameters
{
	public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

	public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));

	public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));

	public Brush BackgroundBrush { get; set; }

	public Brush? ForegroundBrush { get; set; }

	public Brush? BorderBrush { get; set; }

	public Color ForegroundColor { get; set; }

	public bool IsEuFlagPresent { get; set; }

	public IReadOnlyList<PlateSegment>? Segments { get; set; }

	public HuStencilParameters()
	{
		BackgroundBrush = WhiteBackgroundBrush;
		ForegroundBrush = BlackForegroundBrush;
		BorderBrush = BlackBorderBrush;
		IsEuFlagPresent = true;
	}
}

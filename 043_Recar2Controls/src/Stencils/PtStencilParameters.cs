/*
 * Carries the settings a PT stencil copies at construction, and defaults to black foreground and
 * border on a white background with the flag shown.
 */
namespace Recar2.Controls.Stencils;

using System.Collections.Generic;
using System.Drawing;

internal class PtStencilParameters
{
	/// <summary>
	/// Shared Brushes instances. BasePtStencilImpl checks the background against Brushes.White by
	/// reference to decide whether to use its gradient.
	/// </summary>
	public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
	public static Brush BlackForegroundBrush { get; } = Brushes.Black;
	public static Brush BlackBorderBrush { get; } = Brushes.Black;

	public Brush? BackgroundBrush { get; set; }
	public Brush? ForegroundBrush { get; set; }
	public Brush? BorderBrush { get; set; }
	public Color ForegroundColor { get; set; }
	public bool IsEuFlagPresent { get; set; }

	/// <summary>
	/// Null until a caller assigns it, since the constructor leaves it unset.
	/// </summary>
	public IReadOnlyList<PlateSegment>? Segments { get; set; }

	public PtStencilParameters() {
		this.BackgroundBrush = WhiteBackgroundBrush;
		this.ForegroundBrush = BlackForegroundBrush;
		this.BorderBrush = BlackBorderBrush;
		this.IsEuFlagPresent = true;
	}
}

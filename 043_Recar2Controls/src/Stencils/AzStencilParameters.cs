/*
 * Holds the brushes, colour, letter size and segment list an AZ stencil is built from, and a new
 * instance starts with a white background, black foreground and black border. The static brushes
 * are single shared instances, so every parameters object given one refers to the same brush.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class AzStencilParameters
{
	public Brush? BackgroundBrush { get; set; }

	public Brush? ForegroundBrush { get; set; }

	public Brush? BorderBrush { get; set; }

	public Color ForegroundColor { get; set; }

	public SizeF LetterSize { get; set; }

	public IReadOnlyList<PlateSegment>? Segments { get; set; }


	public AzStencilParameters()
	{
		this.BackgroundBrush = WhiteBackgroundBrush;
		this.ForegroundBrush = BlackForegroundBrush;
		this.BorderBrush = BlackBorderBrush;
	}


	public static Brush BlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(114, 231, 250));

	public static Brush BlackForegroundBrush { get; } = Brushes.Black;

	public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

	public static Brush WhiteForegroundBrush { get; } = Brushes.White;

	public static Brush WhiteBorderBrush { get; } = Brushes.White;

	public static Brush BlackBorderBrush { get; } = Brushes.Black;
}

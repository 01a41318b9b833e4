/*
 * Option bag for the single-line stencil. The defaults are a solid light background, dark red text
 * and a gray border, with no segments.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class UsStencilParameters
{
    /// <summary>
    /// Despite the name, this is a custom SolidBrush rather than Brushes.White. The stencil
    /// therefore keeps it instead of switching to the gradient.
    /// </summary>
    public static Brush WhiteBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(205, 203, 191));
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    public static Brush RedForegroundBrush { get; } = new SolidBrush(Color.FromArgb(145, 34, 34));
    public static Brush GrayBorderBrush { get; } = new SolidBrush(Color.FromArgb(161, 160, 150));

    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }

    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public UsStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = RedForegroundBrush;
        BorderBrush = GrayBorderBrush;
    }
}

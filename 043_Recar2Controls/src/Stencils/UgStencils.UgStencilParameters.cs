/*
 * Option bag for the two-line stencil, with shared brush presets. The defaults are a white
 * background, black text and a black border.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class UgStencilParameters
{
    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(247, 209, 46));
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    /// <summary>
    /// This is the Brushes.White instance itself, which triggers the gradient substitution in the
    /// stencil constructor.
    /// </summary>
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
    public static Brush BlackBorderBrush { get; } = Brushes.Black;
    public static SizeF DefaultSizeLetter { get; } = new(12, 17);

    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public SizeF LetterSize { get; set; }

    /// <summary>
    /// Null by default. A stencil built without segments validates nothing and has an empty sample.
    /// </summary>
    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public UgStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        LetterSize = DefaultSizeLetter;
        ForegroundColor = Color.Black;
    }
}

/*
 * Mutable settings handed to the IsrStencilImpl constructor, which copies them once. The defaults
 * are a solid RGB 199, 146, 0 background, black text and border, a black ForegroundColor and 12 by
 * 17 letters. Segments stays null until set, which leaves the stencil with no positions and a
 * Validate that always returns false.
 */
using System.Drawing;

using Dalledor;

namespace Recar2.Controls.Stencils;

internal class IsrStencilParameters {

    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public SizeF LetterSize { get; set; }
    public IReadOnlyList<PlateSegment> Segments { get; set; }

    public IsrStencilParameters() {
        BackgroundBrush = YellowBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        LetterSize = DefaultSizeLetter;
        ForegroundColor = Color.Black;
    }

    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    /// <summary>
    /// Static, so every parameters object that keeps the default shares this one brush instance.
    /// </summary>
    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(199, 146, 0));

    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);
}

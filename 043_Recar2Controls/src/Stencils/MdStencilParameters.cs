/*
 * Carries the settings that MdStencilImpl reads in its constructor. The defaults are a white
 * background, a black foreground and a black border from the stock Brushes instances, and a 12×17
 * letter size.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class MdStencilParameters
{
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    public static Brush WhiteForegroundBrush { get; } = Brushes.White;
    public static Brush BlackBorderBrush { get; } = Brushes.Black;
    public static SizeF DefaultSizeLetter { get; } = new SizeF(12f, 17f);

    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public MdFlagType FlagType { get; set; }
    public SizeF LetterSize { get; set; }
    public IReadOnlyList<PlateSegment> Segments { get; set; }

    public MdStencilParameters()
    {
        // This is the exact Brushes.White instance that MdStencilImpl replaces with its gradient;
        // any other brush assigned here is kept as given.
        BackgroundBrush = WhiteForegroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        LetterSize = DefaultSizeLetter;
        ForegroundColor = Color.Black;
    }
}

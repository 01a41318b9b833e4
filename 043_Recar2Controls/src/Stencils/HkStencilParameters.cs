/*
 * Carries the brushes, letter size and segment list that BaseHkStencilImpl copies, preset to black
 * text and border on a yellow background with 12 by 17 letters. Segments starts null, which gives
 * the stencil no slots, an empty sample and a Validate that always returns false.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class HkStencilParameters
{
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(226, 212, 1)); // #e2d401

    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public static SizeF DefaultSizeLetter { get; } = new(12, 17);

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }
    
    public Color ForegroundColor { get; set; }

    public SizeF LetterSize { get; set; }
    
    public IReadOnlyList<PlateSegment> Segments { get; set; }
    
    public HkStencilParameters()
    {
        BackgroundBrush = YellowBackgroundBrush;

        ForegroundBrush = BlackForegroundBrush;

        BorderBrush = BlackBorderBrush;

        LetterSize = DefaultSizeLetter;

        ForegroundColor = Color.Black;
    }
}

/*
 * Carries the brushes, letter size and segment layout that a KR stencil constructor copies; the
 * defaults give a black-on-white bordered plate with no segments.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class KrStencilParameters
{
    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public SizeF LetterSize { get; set; }
    public bool IsJamosFlagPresent { get; set; }

    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    public KrStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        LetterSize = DefaultSizeLetter;
        ForegroundColor = Color.Black;
    }

    /// <summary>
    /// This is a single shared instance. Stencils recognise taxi and bus plates by reference
    /// comparison with it, so a new brush of the same colour would not count.
    /// </summary>
    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(201, 178, 46));
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
    public static Brush BlackBorderBrush { get; } = Brushes.Black;
    public static SizeF DefaultSizeLetter { get; } = new SizeF(12F, 17F);
}

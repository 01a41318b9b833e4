/*
 * Carries the settings BaseBgStencilImpl reads in its constructor: brushes, the flag switch, a
 * foreground colour and the plate segments. A new instance starts with a white background, black
 * text and border and the flag shown, while Segments stays null until set.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class BgStencilParameters
{
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public bool IsEuFlagPresent { get; set; }

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    public BgStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        IsEuFlagPresent = true;
    }
}

/*
 * Carries the options a plate stencil is built from. It defaults to white background, black
 * foreground and black border brushes with the flag on, while Segments stays null until set.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class CzStencilParameters
{
    /// <summary>
    /// Returns Brushes.White itself, the instance BaseCzStencilImpl compares against by reference
    /// when choosing its gradient background.
    /// </summary>
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public CzStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        IsEuFlagPresent = true;
    }

    public bool IsEuFlagPresent { get; set; }

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public bool IsUSAPlateSize { get; set; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

}

/*
 * Holds the settings one stencil is built from. The constructor sets the defaults: white
 * background, black text and border, and the flag on. Registration code then overrides those with
 * object initialisers. Segments stays null unless it is set.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class LtStencilParameters
{
    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public bool IsEuFlagPresent { get; set; }

    public LtFlagType FlagType { get; set; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    public LtStencilParameters()
    {
        // This is the exact Brushes.White instance, which the stencil constructor detects by
        // reference and swaps for its gradient.
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        IsEuFlagPresent = true;
    }

    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
    public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
    public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
    /// <summary>
    /// Despite its name, registration passes this brush as a background.
    /// </summary>
    public static Brush YellowBorderBrush { get; } = new SolidBrush(Color.FromArgb(241, 193, 0));
}

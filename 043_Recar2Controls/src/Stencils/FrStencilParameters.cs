/*
 * Holds the settings a French stencil reads once in its constructor. The defaults are a white
 * background, black foreground and border, and the EU flag turned on. Segments is left unset, so
 * callers must supply it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class FrStencilParameters
{
    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush? BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public bool IsEuFlagPresent { get; set; }

    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 209, 1));
    /// <summary>
    /// This is Brushes.White itself, which the stencils detect by reference and replace with a
    /// gradient.
    /// </summary>
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

    public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
    public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    /// <summary>
    /// Creates new instance of <see cref="FrStencilParameters"/>.
    /// </summary>
    public FrStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;

        IsEuFlagPresent = true;
    }
}

/*
 * Carries the settings that BaseIeStencilImpl copies in its constructor. The defaults are a white
 * background, black text and border, the flag shown, and null Segments, which leaves the stencil
 * with no slots.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class IeStencilParameters {
    #region Properties
    public Brush? BackgroundBrush { get; set; }

    public Brush? ForegroundBrush { get; set; }

    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }

    public bool IsEuFlagPresent { get; set; }

    public IReadOnlyList<PlateSegment>? Segments { get; set; }
    #endregion

    #region Constructor
    public IeStencilParameters() {
        // The stencil constructor replaces this exact Brushes.White instance with a gradient.
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        IsEuFlagPresent = true;
    }
    #endregion

    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
}

/*
 * Carries the options a single stencil is built from. A new instance uses a white background,
 * black foreground and border, and shows the flag; LvStencils sets only Segments.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

internal class LvStencilParameters
{
    /// <summary>
    /// These brushes are static, so every default stencil shares the same brush objects.
    /// LvStencilImpl recognizes this exact white instance and swaps in a gradient.
    /// </summary>
    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;
    public static Brush BlackForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));
    public static Brush BlackBorderBrush { get; } = new SolidBrush(Color.FromArgb(0, 0, 0));

    public Brush? BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public bool IsEuFlagPresent { get; set; }

    public IReadOnlyList<PlateSegment>? Segments { get; set; }
    
    public LvStencilParameters()
    {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        IsEuFlagPresent = true;
    }
}

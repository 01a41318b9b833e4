/*
 * Holds the settings a UaStencilImpl is built from. The defaults are a white background, black
 * text and frame, and both the strip and the flag turned on. Every brush comes from a static
 * property, so all parameter objects share the same brush instances.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils; 

internal class UaStencilParameters {
    /// <summary>
    /// Brushes.White itself is kept, so UaStencilImpl recognizes it by reference and swaps in its
    /// gradient.
    /// </summary>
    private static Brush WhiteBackgroundBrush { get; } = Brushes.White;
    private static Brush FlagBlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 48, 154));
    private static Brush FlagYellowBruch {get; } = new SolidBrush(Color.FromArgb(0xf9, 0xde, 0x0e));
    private static Brush FlagBlueBruch { get; } = new SolidBrush(Color.FromArgb(0x40, 0xae, 0xdf));
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Brush? RegionBackgroundBrush { get; set; }
    public Brush? FlagUaBlueBrush { get; set; }
    public Brush? FlagUaYellowBrush { get; set; }
    public bool IsUaFlagPresent { get; set; }
    public bool IsRegionBackground { get; set; }
    /// <summary>
    /// Left null by default; the stencil then has no boxes, an empty sample and rejects every plate
    /// in Validate.
    /// </summary>
    public IReadOnlyList<PlateSegment> Segments { get; set; }

    public UaStencilParameters() {
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        RegionBackgroundBrush = FlagBlueBackgroundBrush;
        FlagUaBlueBrush = FlagBlueBruch;
        FlagUaYellowBrush = FlagYellowBruch;
        IsUaFlagPresent = true;
        IsRegionBackground = true;
    }
}

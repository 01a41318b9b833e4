/*
 * Mutable settings bag that a stencil constructor reads once. Shared static brushes give the
 * palette, and the stencil compares some of them by reference. For example, the type 3 and type 6
 * tests check the background against the green and yellow instances, so callers must pass these
 * exact objects. PlateType is filled in by the stencil rather than read from here.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

using Segment = PlateSegment;
using Position = Char;
internal class UzStencilParameters
{
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    public static Brush WhiteForegroundBrush { get; } = Brushes.White;

    /// <summary>
    /// A light-grey border, used with the coloured backgrounds.
    /// </summary>
    public static Brush WhiteBorderBrush { get; } = new SolidBrush(Color.FromArgb(200, 200, 200));
    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public static Brush GreenBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(34, 177, 76));
    public static Brush PurpleBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(63, 72, 204));
    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 201, 19));

    public static Brush BlueForegroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 157, 234));
    public static Brush BlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 158, 229));


    /// <summary>
    /// Default draw size for non-digit glyphs, smaller than the 13×21 digit size.
    /// </summary>
    public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);

    public Brush BackgroundBrush { get; set; }
    public Brush ForegroundBrush { get; set; }
    public Brush BorderBrush { get; set; }

    public UzFlagType FlagType { get; set; }
    public bool IsRegionLine { get; set; }
    public SizeF LetterSize { get; set; }
    public int PlateType { get; set; }

    public IReadOnlyList<Segment> Segments { get; set; }

    public UzStencilParameters()
    {
        // The default background is the shared Brushes.White instance, which the stencil
        // constructor replaces with its grey gradient.
        BackgroundBrush = WhiteForegroundBrush;
        BorderBrush = BlackBorderBrush;
        LetterSize = DefaultSizeLetter;
        ForegroundBrush = BlackForegroundBrush;
        IsRegionLine = false;
        FlagType = UzFlagType.None;
    }
}

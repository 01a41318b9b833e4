/*
 * Carries the options a stencil is built from: brushes, whether the flag strip is drawn, and the
 * segment layout. A new instance has a white background, a black foreground and border, no flag
 * and null Segments, which leaves BaseGeStencilImpl with an empty format.
 */
using System.Drawing;
namespace Recar2.Controls.Stencils;

class GeStencilParameters
{
    public Brush BackgroundBrush
    {
        get;
        set;
    }

    public Brush ForegroundBrush
    {
        get;
        set;
    }

    public Brush BorderBrush
    {
        get;
        set;
    }

    public Color ForegroundColor
    {
        get;
        set;
    }

    public bool IsEuFlagPresent
    {
        get;
        set;
    }

    public IReadOnlyList<PlateSegment> Segments
    {
        get;
        set;
    }

    public GeStencilParameters()
    {
        // The default white is the Brushes.White object itself, which BaseGeStencilImpl replaces
        // with its gradient.
        BackgroundBrush = WhiteBackgroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        IsEuFlagPresent = false;
    }

    public static Brush WhiteBackgroundBrush
    {
        get;
    } = Brushes.White;

    public static Brush BlackForegroundBrush
    {
        get;
    } = new SolidBrush(Color.FromArgb(0, 0, 0));

    public static Brush BlackBorderBrush
    {
        get;
    } = new SolidBrush(Color.FromArgb(0, 0, 0));
}

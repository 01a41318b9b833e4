/*
 * Holds the settings a plate stencil is built from: background, text and border brushes, an
 * EU-flag switch and the segment layout. It also provides shared preset brushes that callers
 * choose from.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
  internal class NlStencilParameters
  {
    /// <summary>
    /// NlStencilImpl compares its background against this exact instance, so only this object, not
    /// an equal-coloured brush, selects layout type 4.
    /// </summary>
    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(255, 209, 1));

    public static Brush DarkBlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0, 1, 31));

    public static Brush GreenBagroundBrush { get; } = new SolidBrush(Color.FromArgb(4, 135, 130));

    public static Brush BlueBagroundBrush { get; } = new SolidBrush(Color.FromArgb(30, 99, 158));

    public static Brush SkyBagroundBrush { get; } = new SolidBrush(Color.FromArgb(124, 188, 236));

    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    public static Brush WhiteForegroundBrush { get; } = Brushes.White;

    public static Brush WhiteBorderBrush { get; } = Brushes.White;

    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    /// <summary>
    /// Defaults to yellow background, black text, black border and flag on. Segments stays null
    /// until set, which leaves the stencil with no boxes and fails every Validate call.
    /// </summary>
    public NlStencilParameters()
    {
      BackgroundBrush = YellowBackgroundBrush;
      ForegroundBrush = BlackForegroundBrush;
      BorderBrush = BlackBorderBrush;
      IsEuFlagPresent = true;
    }

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public bool IsEuFlagPresent { get; set; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

  }
}

/*
 * Carries the settings a KgStencilImpl is built from, along with shared brush and size presets.
 * The constructor sets a white background, black text and border, the default letter size, no
 * region line and no big flag. Segments stays null and IsFlagPresent stays false until they are
 * set.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
  class KgStencilParameters
  {
    /// <summary>
    /// KgStencilImpl compares brushes by reference against BlueBackgroundBrush,
    /// YellowBackgroundBrush and Brushes.White. A new brush of equal colour therefore selects
    /// neither the blue layout, the yellow outline nor the gradient.
    /// </summary>
    public static Brush BlueBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(6, 77, 185));

    public static Brush BlackForegroundBrush { get; } = Brushes.Black;

    public static Brush WhiteForegroundBrush { get; } = Brushes.White;

    public static Brush WhiteBackgroundBrush { get; } = Brushes.White;

    public static Brush GrayBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(240, 240, 240));

    public static Brush WhiteBorderBrush { get; } = Brushes.White;

    public static Brush BlackBorderBrush { get; } = Brushes.Black;

    public static Brush YellowBackgroundBrush { get; } = new SolidBrush(Color.FromArgb(0xF3, 0xBC, 0x03));

    /// <summary>
    /// SmallSizeLetter is 15x22 and DefaultSizeLetter is 12x17. The chosen LetterSize is the size
    /// RenderGlyph gives every glyph that is neither a digit nor a dash.
    /// </summary>
    public static SizeF SmallSizeLetter { get; } = new SizeF(15, 22);

    public static SizeF DefaultSizeLetter { get; } = new SizeF(12, 17);

    public Brush BackgroundBrush { get; set; }

    public Brush ForegroundBrush { get; set; }

    public Brush BorderBrush { get; set; }

    public Color ForegroundColor { get; set; }

    public KgFlagType FlagType { get; set; }

    public bool IsRegionLine { get; set; }

    public bool IsRegionLineWithSeparator { get; set; }

    public SizeF LetterSize { get; set; }

    public bool IsFlagPresent { get; set; }

    public IReadOnlyList<PlateSegment> Segments { get; set; }

    public KgStencilParameters()
    {
      BackgroundBrush = WhiteBackgroundBrush;
      ForegroundBrush = BlackForegroundBrush;
      BorderBrush = BlackBorderBrush;
      LetterSize = DefaultSizeLetter;
      ForegroundColor = Color.Black;
      IsRegionLineWithSeparator = false;
      IsRegionLine = false;
      FlagType = KgFlagType.None;
    }
  }
}

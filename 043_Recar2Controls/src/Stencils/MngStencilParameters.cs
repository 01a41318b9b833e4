/*
 * Settings object that registration factories fill and pass to a stencil constructor. The
 * constructor starts it with a white background, black foreground and border, letters of 12 by 17,
 * no flag, and a black foreground colour.
 */
using System.Drawing;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Параметры трафарета МНГ
/// </summary>
class MngStencilParameters
{
    public static Brush BlackForegroundBrush { get; } = Brushes.Black;
    public static Brush WhiteForegroundBrush { get; } = Brushes.White;
    public static Brush BlackBorderBrush { get; } = Brushes.Black;
    public static SizeF DefaultSizeLetter { get; } = new(12f, 17f);

    public Brush? BackgroundBrush { get; set; }
    public Brush? ForegroundBrush { get; set; }
    public Brush? BorderBrush { get; set; }
    public Color ForegroundColor { get; set; }
    public MngFlagType FlagType { get; set; }
    public SizeF LetterSize { get; set; }

    /// <summary>
    /// Шаблон символов:
    /// 9 - цифра
    /// X - буква
    /// - - тире
    /// </summary>
    public IReadOnlyList<PlateSegment>? Segments { get; set; }

    /// <summary>
    /// Segments stays null here; MngStencilImpl built with null Segments has an empty SamplePlate
    /// and rejects every plate in Validate.
    /// </summary>
    public MngStencilParameters()
    {
        BackgroundBrush = WhiteForegroundBrush;
        ForegroundBrush = BlackForegroundBrush;
        BorderBrush = BlackBorderBrush;
        LetterSize = DefaultSizeLetter;
        FlagType = MngFlagType.None;
        ForegroundColor = Color.Black;
    }
}

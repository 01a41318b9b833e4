/*
 * Defines the 120×59 unit drawing area, its border, rounding and glyph sizes, and the mapping of
 * those units onto a target rectangle. Width alone sets a uniform scale, and the width-to-height
 * ratio is handed to FixPaintRect.
 */
namespace Recar2.Controls.Stencils
{
  using System.Drawing;
  using System.Drawing.Drawing2D;

  /// <summary>
  /// Шаблон AE в 2 строки
  /// </summary>
  internal abstract class TwoLinesAeStencil : BasePlateControlStencil
  {
    protected const float DrawRegionWidth = 120;
    protected const float DrawRegionHeight = 59;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f;

    // Главная часть шаблона
    protected const float MainPartWidth = 117.6f;
    protected const float MainPartHeight = 56.6f;

    // Отступ сверху
    protected const float MainTextTopAlign = 0.09f + 2.91f;

    // интервал между букв/цифр
    protected const float MainTextNumberSpacing = 13 + 2;

    // интервал между букв/символов
    protected const float MainTextSymbolSpacing = 15 + 1;

    // Отступ второй строки сверху
    protected const float SecondLineTopAlign = 25 + 2.91f + 1.09f;

    protected static readonly Rectangle DefaultPaintRect = new (0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new (0, 0, DrawRegionWidth, DrawRegionHeight);
    protected static readonly SizeF LetterSize = new (14, 17);
    protected static readonly SizeF SymbolSize = new (13, 21);
    protected static readonly SizeF SmallSymbolSize = new (9, 14);
    protected static readonly SizeF DashSize = new (21, 17);

    protected TwoLinesAeStencil()
    {
    }

    /// <summary>
    /// Translate followed by Scale uses the prepend order, so points are scaled first and then
    /// shifted. For a rectangle at (10,20) with width 240, the scale is 2, and a unit point (x,y)
    /// lands at (10+2x, 20+2y). The rectangle's height is not read.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
      var scale = rect.Width / DrawRegionWidth;

      Matrix transform = new ();

      if (rect.X != 0 || rect.Y != 0)
      {
        transform.Translate(rect.X, rect.Y);
      }

      if (scale != 1)
        transform.Scale(scale, scale);

      return transform;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
      // The ratio passed is 120/59, about 2.03.
      FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
  }
}

/*
 * Holds the shared geometry for two-line Lv stencils: the same constants as the single-line base,
 * but over an 83 by 32 unit region. SetScale maps that region onto the target by width.
 * FixPaintRect passes 2.59375 to the base method, and 2.59375 equals 83 / 32.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class TwoLinesLvStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 83;
    protected const float DrawRegionHeight = 32;

    protected const float OuterRoundingRadius = 2.5f; // скругление по краям изделия
    protected const float InnerRoundingRadius = 1.5f; // скругление основной части знака
    protected const float BorderSize = 1.2f; // граница вокруг основного знака
    /// <summary>
    /// The main part comes to 83 - 2.4 = 80.6 wide and 32 - 2.4 = 29.6 high.
    /// </summary>
    protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
    protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 15;
    protected const float MainTextSymbolSpacing = 16f;

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int) DrawRegionWidth, (int) DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new(14, 17);
    protected static readonly SizeF SymbolSize = new(13, 21);
    protected static readonly SizeF DashSize = new(21, 17);

    protected TwoLinesLvStencil() { }

    /// <summary>
    /// For a target 166 wide the factor is 2. The default prepend order scales points first and
    /// then moves the region's origin to rect.X, rect.Y.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        var scale = rect.Width / DrawRegionWidth;
        var m = new Matrix();

        if (rect.X != 0 || rect.Y != 0)
            m.Translate(rect.X, rect.Y);

        if (scale != 1)
            m.Scale(scale, scale);

        return m;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
        => BasePlateControlStencil.FixPaintRect(ref targetRect, 2.59375f);
}

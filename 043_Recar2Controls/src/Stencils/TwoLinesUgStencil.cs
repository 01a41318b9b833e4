/*
 * Holds the shared geometry for the two-line stencils: an 80 by 59 drawing space with the same
 * border, rounding and glyph sizes as the single-line base. It adds a top text row at 3 and a
 * second row at 31. FixPaintRect and SetScale work as in the single-line base but use the 80:59
 * ratio, so a 160-wide target at the origin yields scale 2.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class TwoLinesUgStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 80;
    protected const float DrawRegionHeight = 59;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;

    protected const float MainPartWidth = 77.6f; //80 - BorderSize * 2
    protected const float MainPartHeight = 56.6f; //59 - BorderSize * 2

    protected const float MainTextTopAlign = 3f;
    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;

    /// <summary>
    /// This is the top edge of the second row; 31 + 21 = 52 keeps a digit-height glyph inside the
    /// inner panel, which ends at 57.8.
    /// </summary>
    protected const float SecondLineTopAlign = 31f;

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new(14, 17);
    protected static readonly SizeF SymbolSize = new(13, 21);
    protected static readonly SizeF SmallSymbolSize = new(9, 14);
    protected static readonly SizeF DashSize = new(21, 17);

    protected TwoLinesUgStencil() { }

    protected static Matrix SetScale(Rectangle rect)
    {
        var scale = rect.Width / DrawRegionWidth;
        var m = new Matrix();
        if (rect.X != 0 || rect.Y != 0) m.Translate(rect.X, rect.Y);
        if (scale != 1.0f) m.Scale(scale, scale);
        return m;
    }

    protected static void FixPaintRect(ref Rectangle targetRect) => FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
}

/*
 * Defines the shared design-space constants for a plate stencil base class and the matrix that
 * maps that 152 by 32 space onto a target rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class BaseRoStencil : BasePlateControlStencil
{
    protected BaseRoStencil() { }
    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;
    /// <summary>
    /// The inner part is the outer region minus BorderSize on each side: 152 − 2 × 1.2 = 149.6 and
    /// 32 − 2 × 1.2 = 29.6.
    /// </summary>
    protected const float MainPartWidth = 149.6f;
    protected const float MainPartHeight = 29.6f;
    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 16f;
    protected const float MainTextSymbolSpacing = 18f;
    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
    protected static readonly SizeF LetterSize = new SizeF(14f, 17f);
    protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);
    protected static readonly SizeF DashSize = new SizeF(21f, 17f);

    /// <summary>
    /// Uses one factor, width / 152, for both axes, so the target height is ignored. Scale prepends
    /// to the translation, so points are scaled first and the offset stays in device units: a
    /// 304-wide rect at (10, 20) maps design (152, 32) to (314, 84).
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        float sx = rect.Width / DrawRegionWidth;
        var result = new Matrix();
        if (rect.X != 0 || rect.Y != 0) result.Translate(rect.X, rect.Y);
        if (sx != 1) result.Scale(sx, sx);
        return result;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, 4.75f);
    }
}

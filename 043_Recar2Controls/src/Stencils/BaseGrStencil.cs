/*
 * Sets the 152 by 32 unit design space that Gr plates are drawn in: a 1.2 unit border around a
 * 149.6 by 29.6 main part, plus glyph sizes and text spacing. Derived stencils draw in these
 * units. They first pass the target rectangle through FixPaintRect with a 152/32 = 4.75
 * width-to-height ratio, then use SetScale to map the units onto it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

public abstract class BaseGrStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f;

    protected const float MainPartWidth = 149.6f;
    protected const float MainPartHeight = 29.6f;

    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;

    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new SizeF(14, 17);
    protected static readonly SizeF SymbolSize = new SizeF(13, 21);
    protected static readonly SizeF DashSize = new SizeF(21, 17);

    protected BaseGrStencil() { }

    protected static Matrix SetScale(Rectangle rect)
    {
        // Scale comes from the width alone and is used for both axes, so a 304 wide rectangle
        // gives 2.0. With the default prepend order, points are scaled first and then shifted to
        // the rectangle's corner.
        var scale = rect.Width / DrawRegionWidth;
        var matrix = new Matrix();
        if (rect.X != 0 || rect.Y != 0)
        {
            matrix.Translate(rect.X, rect.Y);
        }
        if (scale != 1.0f)
        {
            matrix.Scale(scale, scale);
        }
        return matrix;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
}

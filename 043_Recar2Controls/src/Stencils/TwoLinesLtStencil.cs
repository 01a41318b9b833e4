/*
 * Base for two-line stencils: it fixes a logical drawing region of 100 by 49 units along with the
 * border, rounding and glyph sizes used inside it. SetScale maps that region onto a target
 * rectangle, and FixPaintRect adjusts the target to the region's aspect ratio.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class TwoLinesLtStencil : BasePlateControlStencil
{
    protected TwoLinesLtStencil()
    {

    }

    /// <summary>
    /// Example: a target at (10, 5) that is 200 wide gives translate (10, 5) and scale 2. Scale is
    /// prepended, so logical points are scaled first and then moved, and the origin lands on the
    /// target's corner.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        var scaleFactor = rect.Width / DrawRegionWidth;

        var matrix = new Matrix();
        if (rect.X != 0 || rect.Y != 0)
            matrix.Translate(rect.X, rect.Y);

        if (scaleFactor != 1)
            matrix.Scale(scaleFactor, scaleFactor);

        return matrix;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        // Passes the aspect ratio 100 / 49, about 2.04, to the base overload.
        FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }

    protected const float DrawRegionWidth = 100f;
    protected const float DrawRegionHeight = 49f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f; 

    /// <summary>
    /// Equals 100 minus a 1.2 border on each side.
    /// </summary>
    protected const float MainPartWidth = 97.6f;
    /// <summary>
    /// Gives 49 − 2.4 = 46.6, the inner panel height between the top and bottom borders.
    /// </summary>
    protected const float MainPartHeight = DrawRegionHeight - 2 * BorderSize;

    protected const float MainTextTopAlign = 12;
    protected const float MainTextNumberSpacing = 13f;
    protected const float MainTextSymbolSpacing = 16f;

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
    protected static readonly SizeF LetterSize = new(14f, 17f);
    protected static readonly SizeF SymbolSize = new(13f, 21f);
    protected static readonly SizeF DashSize = new(21f, 17f);
}

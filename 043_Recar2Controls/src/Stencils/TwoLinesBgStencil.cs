/*
 * Defines the fixed drawing space for two-line stencils: an 80 by 55 region (80 * 0.6875) with a
 * 1.2 border that leaves a 77.6 by 52.6 main part, plus glyph sizes and text offsets. SetScale
 * maps this space onto a target rectangle, and FixPaintRect passes the region's width-to-height
 * ratio to the base adjustment.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class TwoLinesBgStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 80f;
    protected const float DrawRegionHeight = DrawRegionWidth * .6875f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f;
    protected const float MainPartWidth = DrawRegionWidth - 2 * BorderSize;
    protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

    protected const float MainTextTopAlign = 2.0f;
    protected const float MainTextNumberSpacing = 15.0f;
    protected const float MainTextSymbolSpacing = 16.0f;
    protected const float SecondLineTopAlign = 29.0f;

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);

    protected static readonly RectangleF DefaultPaintRectF =
        new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new(14f, 17f);
    protected static readonly SizeF SymbolSize = new(13f, 21f);
    protected static readonly SizeF DashSize = new(21f, 17f);


    protected TwoLinesBgStencil()
    {
    }

    protected static Matrix SetScale(Rectangle rect)
    {
        // Only the width sets the factor, so scaling is uniform. The scale is prepended after the
        // translation, so a point is scaled first and then shifted: for a target at (10, 20) that
        // is 160 wide, factor 2 maps (80, 55) to (170, 130).
        var factor = rect.Width / DrawRegionWidth;

        // Transformation matrix for scaling to target deltaX and deltaY
        var m = new Matrix();
        if (rect.X != 0 || rect.Y != 0)
            m.Translate(rect.X, rect.Y);

        if (factor != 1) m.Scale(factor, factor);

        return m;
    }

    protected static new void FixPaintRect(ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
}

/*
 * Shared geometry for the single-row stencils: a 152 by 32 drawing space with a 1.2-unit border,
 * glyph sizes and text spacing, plus helpers that map that space onto a target rectangle.
 * MngStencilImpl calls FixPaintRect first, then installs the matrix from SetScale before drawing
 * in these units.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Базовый класс для трафаретов МНГ
/// </summary>
abstract class BaseMngStencil : BasePlateControlStencil
{
    protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);
    protected static readonly SizeF SymbolSize = new(13.0f, 21.0f);
    protected static readonly SizeF DashSize = new(21.0f, 17.0f);

    protected const float DrawRegionWidth = 152.0f;
    protected const float DrawRegionHeight = 32.0f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f;

    /// <summary>
    /// 149.6 by 29.6: the drawing region minus the 1.2 border on both sides.
    /// </summary>
    protected const float MainPartWidth = DrawRegionWidth - (BorderSize * 2f);
    protected const float MainPartHeight = DrawRegionHeight - (BorderSize * 2f);

    protected const float MainPartWithRegion = 110.2f;

    protected const float MainTextTopAlign = 5.0f;


    protected const float MainTextNumberSpacing = 15.0f;
    protected const float MainTextSymbolSpacing = 16.0f;

    protected BaseMngStencil()
    {
    }

    /// <summary>
    /// The scale is rect.Width / 152, and the scale is applied before the offset, so a point (x, y)
    /// lands at (x*s + rect.X, y*s + rect.Y); for example, a 304-wide rect at the origin gives s =
    /// 2. Only the width sets the scale, and a 152-wide rect at the origin leaves the matrix as
    /// identity.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        var scale = rect.Width / DrawRegionWidth;
        var trn = new Matrix();
        if (rect.X != 0 || rect.Y != 0)
            trn.Translate(rect.X, rect.Y);

        if (scale != 1.0f)
            trn.Scale(scale, scale);

        return (trn);
    }
    /// <summary>
    /// 4.75 is 152 / 32, the width-to-height ratio of the drawing region.
    /// </summary>
    protected static void FixPaintRect(ref Rectangle targetRect) => BasePlateControlStencil.FixPaintRect(ref targetRect, 4.75f);
}

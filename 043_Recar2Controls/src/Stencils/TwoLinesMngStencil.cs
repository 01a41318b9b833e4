/*
 * Shared geometry for the two-row stencils: an 81.5 by 59 drawing space with a 1.2-unit border,
 * glyph sizes, row offsets and spacing. It also provides the rectangle-fitting and scaling helpers
 * that subclasses apply before drawing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Базовый класс для трафаретов МНГ 2-ой серии (82 х 57)
/// </summary>
abstract class TwoLinesMngStencil : BasePlateControlStencil
{
    protected static readonly Rectangle DefaultPaintRect = new(0, 0, 82, 59);
    /// <summary>
    /// The float region is 81.5 wide, while the integer rectangle above rounds the width to 82.
    /// </summary>
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, 81.5f, 59f);
    protected static readonly SizeF SymbolSize = new(13.0f, 21.0f);
    protected static readonly SizeF DashSize = new(21.0f, 17.0f);

    protected const float DrawRegionWidth = 81.5f;
    protected const float DrawRegionHeight = 59f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f;

    /// <summary>
    /// 79.1 by 56.6: the region minus 1.2 on each side.
    /// </summary>
    protected const float MainPartWidth = 79.1f;
    protected const float MainPartHeight = 56.6f;

    protected const float MainTextTopAlign = 5f;
    protected const float SmallTextTopAlign = 9f;

    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;

    protected const float SecondLineTopAlign = 32f;

    protected TwoLinesMngStencil()
    {
    }

    /// <summary>
    /// The scale is rect.Width / 81.5, so a 163-wide target gives 2; drawing coordinates are scaled
    /// first and then moved by rect.X and rect.Y.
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
    /// 1.3813559 is 81.5 / 59, the width-to-height ratio of the drawing region.
    /// </summary>
    protected static void FixPaintRect(ref Rectangle targetRect) => BasePlateControlStencil.FixPaintRect(ref targetRect, 1.3813559f);
}

/*
 * Holds the geometry shared by the Md plate stencils: a fixed 152×32 drawing space with its
 * border, inner part, glyph sizes and rounding radii. It also maps that space onto any target
 * rectangle, so subclasses draw in fixed coordinates once SetScale's matrix is installed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class BaseMdStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;
    /// <summary>
    /// This is DrawRegionWidth minus BorderSize on both sides, 152 − 2 × 1.2 = 149.6.
    /// MainPartHeight follows the same rule: 32 − 2.4 = 29.6.
    /// </summary>
    protected const float MainPartWidth = 149.6f;
    protected const float MainPartWidthWithRegion = 110.200005f;
    protected const float MainPartHeight = 29.6f;
    protected const float MainTextTopAlign = 5f;
    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;
    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
    protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);
    protected static readonly SizeF DashSize = new SizeF(21f, 17f);

    protected BaseMdStencil()
    {
    }

    /// <summary>
    /// The scale comes from the width alone and is applied to both axes, so the 152:32 aspect ratio
    /// is kept whatever the target height. Scale is prepended after Translate, so a point is scaled
    /// before it is shifted. Example: a target at (10, 5) that is 304 wide gives scale 2, and (152,
    /// 32) lands at (314, 69).
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        float scale = rect.Width / DrawRegionWidth;
        var transform = new Matrix();

        if (rect.X != 0 || rect.Y != 0)
        {
            transform.Translate(rect.X, rect.Y);
        }

        if (scale != 1f)
        {
            transform.Scale(scale, scale);
        }

        return transform;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, 4.75f);
    }
}

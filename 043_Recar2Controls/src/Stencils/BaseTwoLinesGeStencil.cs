/*
 * Supplies the shared plate geometry: a 100 by 61.8 unit drawing region, border and corner sizes,
 * glyph sizes and text offsets. It also provides helpers that map a target rectangle onto that
 * region, so rendering can work in these fixed units.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Recar2.Controls.Stencils;

abstract class BaseTwoLinesGeStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 100;
    protected const float DrawRegionHeight = 61.800f;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    /// <summary>
    /// The border plus the main part span the region exactly: 1.2 + 97.6 + 1.2 = 100 wide and 1.2 +
    /// 59.4 + 1.2 = 61.8 high.
    /// </summary>
    protected const float BorderSize = 1.2f;

    protected const float MainPartWidth = 97.6f;
    protected const float MainPartHeight = 59.4f;

    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 15;
    protected const float MainTextSymbolSpacing = 16f;
    protected const float MainTextSpacing = 22f;
    protected const float SecondLineTopAlign = 34.5f;

    /// <summary>
    /// The height rounds 61.8 up to 62 for the integer rectangle.
    /// </summary>
    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)(DrawRegionHeight + 0.5f));

    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new SizeF(12, 17);

    protected static readonly SizeF SymbolSize = new SizeF(13, 21);

    protected static readonly SizeF DashSize = new SizeF(24, 17);

    protected BaseTwoLinesGeStencil()
    { }

    protected static Matrix SetScale(Rectangle rect)
    {
        // Only the width sets the factor, which then applies to both axes: a 250-wide target gives
        // 2.5.
        float scale = rect.Width / DrawRegionWidth;

        Matrix castomTransform = new Matrix();

        if (rect.X != 0 || rect.Y != 0)
        {
            castomTransform.Translate(rect.X, rect.Y);
        }

        if (scale != 1)
        {
            // Scale prepends by default, so points are scaled first and then translated: at scale
            // 2.5, (10, 5) maps to (X + 25, Y + 12.5).
            castomTransform.Scale(scale, scale);
        }
        return castomTransform;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
        // 1.618123 matches the region's width-to-height ratio, 100 / 61.8, to six decimals.
        FixPaintRect(ref targetRect, 1.618123f);
    }
}

/*
 * Supplies the shared coordinate system for two-line stencils. All drawing happens in a fixed 100
 * × 61.8 unit space, and SetScale maps that space onto the target rectangle. Subclasses call
 * FixPaintRect first and then install the matrix from SetScale before painting.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

/// <summary>
/// Defines base class for two-line French stencils.
/// Implements default renderer.
/// </summary>
internal abstract class BaseTwoLinesFrStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 100.0f;
    protected const float DrawRegionHeight = 61.8f;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;
    /// <summary>
    /// 100 − 2 × 1.2 gives a main part of 97.6 × 59.4 units.
    /// </summary>
    protected const float MainPartWidth = DrawRegionWidth - 2 * BorderSize;
    protected const float MainPartHeight = DrawRegionHeight - 2 * BorderSize;
    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;
    protected const float SecondLineTopAlign = 34.5f;

    /// <summary>
    /// The integer version rounds the height up to 62.
    /// </summary>
    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 100, 62);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 100f, 61.8f);

    protected static readonly SizeF LetterSize = new SizeF(12, 17);
    protected static readonly SizeF SymbolSize = new SizeF(13, 21);
    protected static readonly SizeF DashSize = new SizeF(24, 17);

    protected BaseTwoLinesFrStencil()
    {
        // NOP.
    }

    /// <summary>
    /// A single factor comes from the width alone; for example, a rectangle 250 wide gives 2.5.
    /// Scale is called after Translate with the default prepend order, so points are scaled first
    /// and then moved to the target's origin.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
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
        // Passes the ratio 100 / 61.8 ≈ 1.618 to the base overload.
        FixPaintRect(ref targetRect, (float)(DrawRegionWidth / DrawRegionHeight));
    }
}

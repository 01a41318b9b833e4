/*
 * Holds the fixed layout of a plate stencil drawn in a 122 by 36 unit design space, plus helpers
 * that map that space onto a target rectangle: SetScale builds the transform and FixPaintRect
 * applies the 122:36 proportion.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;
public abstract class BaseThStencil : BasePlateControlStencil {
    protected const float DrawRegionWidth = 122f;
    protected const float DrawRegionHeight = 36f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;

    /// <summary>
    /// The main part is the region minus the border on each side: 122 − 2 × 1.2 = 119.6 and 36 −
    /// 2.4 = 33.6.
    /// </summary>
    protected const float MainPartWidth = 119.6f;
    protected const float MainPartHeight = 33.6f;
    protected const float MainPartWidthRegion = 88.450005f;

    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 15f;
    protected const float TextSmallSpacing = 11f;
    protected const float MainTextSymbolSpacing = 16f;

    protected const float SmallTextTopAlign = 11.5f;

    protected const float RegionTextTopAlign = 3f;
    /// <summary>
    /// The region block ends at 89.85 + 30.95 = 120.8, one border width short of 122.
    /// </summary>
    protected const float RegionLeftOffset = 89.850006f;
    protected const float RegionWidth = 30.949993f;

    protected static readonly SizeF LetterSize = new SizeF(30f, 60f);
    protected static readonly SizeF NumberSize = new SizeF(16f, 26f);
    protected static readonly SizeF SymbolSize = new SizeF(18f, 35f);
    protected static readonly SizeF SmallSymbolSize = new SizeF(9f, 15f);
    protected static readonly SizeF DashSize = new SizeF(23f, 19f);

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, 122, 36);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, 122, 36);

    protected BaseThStencil() {
    }

    /// <summary>
    /// Only the width sets the scale. A rectangle at (10, 5) with width 244 gives a scale of 2, so
    /// design point (x, y) maps to (2x + 10, 2y + 5).
    /// </summary>
    protected static Matrix SetScale(Rectangle rect) {
        var scale = rect.Width / DrawRegionWidth;
        var matrix = new Matrix();
        if (rect.X != 0 || rect.Y != 0) {
            matrix.Translate(rect.X, rect.Y);
        }

        if (scale != 1f) {
            matrix.Scale(scale, scale);
        }

        return matrix;
    }

    protected static void FixPaintRect(ref Rectangle targetRect) {
        FixPaintRect(ref targetRect, 122 / 36f);
    }
}

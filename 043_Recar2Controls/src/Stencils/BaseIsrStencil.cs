/*
 * Shared base for stencils drawn in a fixed 152 × 32 unit space. Its constants hold the plate,
 * border and text metrics. SetScale maps that space onto a target rectangle, and FixPaintRect
 * forwards to an overload using a text offset of 4.75.
 */
using Dalledor.Verify;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class BaseIsrStencil : BasePlateControlStencil {
    #region Constants
    protected const float DrawRegionWidth = 152f;
    protected const float DrawRegionHeight = 32f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f;
    /// <summary>
    /// Gives 149.6 × 29.6 after removing a 1.2 border from each side.
    /// </summary>
    protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
    protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

    protected const float MainTextTopAlign = 5;
    protected const float SmallTextTopAlign = 3.5f;

    protected const float MainTextNumberSpacing = 15;
    protected const float MainTextSymbolSpacing = 16;
    #endregion

    #region Constructors
    protected BaseIsrStencil() { }
    #endregion

    #region "Rendering"
    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int) DrawRegionWidth, (int) DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    /// <summary>
    /// Scales uniformly by target width / 152, so height follows width; a target 304 wide gives
    /// scale 2 and a height of 64. Translate and Scale both prepend, so drawing coordinates are
    /// scaled first and then shifted by rect.X and rect.Y, which stay unscaled.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect) {
        var scale = rect.Width / DrawRegionWidth;

        var result = new Matrix();

        if (rect.X != 0 || rect.Y != 0) {
            result.Translate(rect.X, rect.Y);
        }

        if (scale != 1f) {
            result.Scale(scale, scale);
        }

        return result;
    }

    protected static void FixPaintRect(ref Rectangle targetRect) {
        FixPaintRect(ref targetRect, MainTextTopAlign - 0.25f);
    }
    #endregion

    #region Symbols
    protected static readonly SizeF SymbolSize = new(13, 21);
    protected static readonly SizeF SmallSymbolSize = new(8, 25);
    protected static readonly SizeF DashSize = new(21, 17);
    #endregion
}

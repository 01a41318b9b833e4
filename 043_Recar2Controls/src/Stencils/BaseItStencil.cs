/*
 * Holds the fixed 152 by 32 drawing space, the rounding radii, the border inset and the glyph
 * sizes that derived stencils draw in. It also turns a target rectangle into a transform that maps
 * that space onto it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

internal abstract class BaseItStencil : BasePlateControlStencil {
    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected const float BorderSize = 1.2f;
    protected const float MainPartWidth = 149.6f;
    protected const float MainPartHeight = 29.6f;

    protected const float MainTextTopAlign = 5.5f;

    protected const float MainTextNumberSpacing = 15;
    protected const float MainTextSymbolSpacing = 18;

    protected static readonly SizeF LetterSize = new SizeF(14, 17);
    protected static readonly SizeF SymbolSize = new SizeF(13, 21);
    protected static readonly SizeF DashSize = new SizeF(21, 17);

    protected BaseItStencil() { }

    /// <summary>
    /// The scale comes from the width alone. A 304-wide target gives s = 2, so the 32-high space
    /// draws 64 high whatever the target's height. With the default prepend order, points are
    /// scaled before the shift, so rect.X and rect.Y stay in target units.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect) {
        var s = rect.Width / DrawRegionWidth;

        Matrix m = new Matrix();
        if(rect.X != 0 || rect.Y != 0) {
            m.Translate(rect.X, rect.Y);
        }
        if(s != 1) {
            m.Scale(s, s);
        }
        return m;
    }

    protected static void FixPaintRect(ref Rectangle targetRect) {
        FixPaintRect(ref targetRect, 4.75f);
    }
}

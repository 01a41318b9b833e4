/*
 * Holds the shared geometry for the single-line US plate stencils. All drawing happens in a fixed
 * 120 by 55 unit space, with constants for border, rounding, text layout and glyph sizes. Derived
 * stencils call FixPaintRect on the target first, then install SetScale's matrix and paint in
 * drawing units.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

public abstract class BaseUsStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 120;
    protected const float DrawRegionHeight = 55;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;

    protected const float MainPartWidth = 117.6f; //120 - BorderSize * 2
    protected const float MainPartHeight = 52.6f; //55 - BorderSize * 2

    protected const float MainTextTopAlign = 20.5f;
    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new(14, 17);
    protected static readonly SizeF SymbolSize = new(13, 21);
    protected static readonly SizeF DashSize = new(21, 17);

    protected BaseUsStencil() { }

    /// <summary>
    /// Scale comes from width alone, so height follows the 120:55 ratio. A target (10, 5, 240, 110)
    /// gives scale 2, and with the default prepend order the drawing point (120, 55) lands at (250,
    /// 115).
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        var scale = rect.Width / DrawRegionWidth;
        var m = new Matrix();
        if (rect.X != 0 || rect.Y != 0)
            m.Translate(rect.X, rect.Y);
        if (scale != 1.0f)
            m.Scale(scale, scale);

        return m;
    }

    protected static void FixPaintRect(ref Rectangle targetRect) => FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
}

/*
 * Holds the shared geometry for a two-line plate drawn in a 100 by 49 design space. Derived
 * stencils place glyphs in these units, and SetScale maps them onto the caller's rectangle. Only
 * the width sets the scale factor, so FixPaintRect, which passes the 100/49 aspect ratio to the
 * base overload, must run first. Glyph sizes come in three kinds: digits, letters and dashes, with
 * a larger digit box for the four-symbol layout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

/// <summary>
///     Stencil implementation for two-lined EST-standard license plate painting.
/// </summary>
internal abstract class TwoLinesEstStencil : BasePlateControlStencil
{
    #region Glyph drawing properties

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, 100, 49);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, 100, 49);

    protected static readonly SizeF LetterSize = new(14f, 17f);
    /// <summary>
    /// Taller glyph box, used only for the four-symbol layout laid out by the implementation.
    /// </summary>
    protected static readonly SizeF BigSymbolSize = new(18f, 25f);
    protected static readonly SizeF SymbolSize = new(13f, 21f);
    protected static readonly SizeF DashSize = new(21f, 17f);

    #endregion

    #region Painting constants

    protected const float DrawRegionWidth = 100f;
    protected const float DrawRegionHeight = 49f;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;

    /// <summary>
    /// The main part is the region minus a 1.2 border on each side: 100 - 2.4 = 97.6 and 49 - 2.4 =
    /// 46.6.
    /// </summary>
    protected const float MainPartWidth = 97.6f;
    protected const float MainPartHeight = 46.6f;

    protected const float MainTextTopAlign = 12;
    protected const float MainTextNumberSpacing = 15;
    protected const float MainTextSymbolSpacing = 16;

    #endregion

    #region Protected methods

    /// <summary>
    /// Scale is rect.Width / 100; for example, width 200 gives 2. The translation is prepended
    /// first and the scale prepended after, so points are scaled and then moved to the rect's
    /// origin.
    /// </summary>
    protected static Matrix SetScale (Rectangle rect)
    {
        var scale = rect.Width / DrawRegionWidth;
        var m = new Matrix();
        if (rect.X != 0 || rect.Y != 0)
        {
            m.Translate(rect.X, rect.Y);
        }

        if (scale != 1)
        {
            m.Scale(scale, scale);
        }

        return m;
    }

    /// <summary>
    /// Uses the aspect ratio 100 / 49, about 2.04, so the width-based scale in SetScale also fits
    /// the height.
    /// </summary>
    protected static void FixPaintRect (ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
    #endregion
}

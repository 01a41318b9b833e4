/*
 * Holds the shared geometry for painting a plate in a fixed 152 by 32 design space and maps that
 * space onto a caller's rectangle. Derived stencils draw in design units and use SetScale to build
 * the transform.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;

using Dalledor.Verify;

namespace Recar2.Controls.Stencils;

/// <summary>
///     Base stencil for ES-standard license plate painting.
/// </summary>
public abstract class BaseEsStencil : BasePlateControlStencil
{
    #region Glyph drawing properties

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new(14f, 17f);
    protected static readonly SizeF SymbolSize = new(13f, 21f);
    protected static readonly SizeF DashSize = new(21f, 17f);

    #endregion

    #region Painting constants

    protected const float DrawRegionWidth = 152f;
    protected const float DrawRegionHeight = 32f;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;

    /// <summary>
    /// Both are the full region minus a 1.2 border on each side: 152 - 2.4 = 149.6 and 32 - 2.4 =
    /// 29.6.
    /// </summary>
    protected const float MainPartWidth = 149.6f;
    protected const float MainPartHeight = 32f - 2 * BorderSize;

    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextSpacing = 15f;

    #endregion

    #region Protected methods

    /// <summary>
    /// Builds a transform that scales design coordinates by rect.Width / 152 and then offsets them
    /// to the rect's origin; with the default prepend order the offset is not scaled. For example,
    /// width 304 gives scale 2. The height is ignored, so the rect is expected to already have the
    /// design aspect ratio.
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
    /// Passes the design aspect ratio 152 / 32 = 4.75 to the two-argument overload.
    /// </summary>
    protected static void FixPaintRect (ref Rectangle targetRect)
    {
        FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
    }
    #endregion
}

/*
 * Holds the shared geometry for a two-line plate drawn in a fixed 100 × 61.8 unit region, plus the
 * helpers that map that region onto a target rectangle. FixPaintRect passes the 1.618123 ratio,
 * which equals 100 / 61.8. SetScale derives its scale from the width alone, so drawing code can
 * use the unit constants directly.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

// ReSharper disable InconsistentNaming

namespace Recar2.Controls.Stencils;

internal abstract class BaseTwoLinesCzStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 100.0f;
    protected const float DrawRegionHeight = 61.8f;

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;

    protected const float BorderSize = 1.2f;

    /// <summary>
    /// 97.6 is 100 minus a 1.2 border on each side, and 59.4 is 61.8 minus the same two borders.
    /// </summary>
    protected const float MainPartWidth = 97.6f;
    protected const float MainPartHeight = 59.399998f;

    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 15.0f;
    protected const float MainTextSymbolSpacing = 16.0f;
    protected const float SecondLineTopAlign = 34.5f;

    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 100, 62); // 100/62
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, 100, 61.8f);

    protected static readonly SizeF LetterSize = new SizeF(12f, 17f);

    protected static readonly SizeF SymbolSize = new SizeF(13f, 21f);

    protected static readonly SizeF DashSize = new SizeF(24f, 17f);

    protected BaseTwoLinesCzStencil()
    {
    }

    /// <summary>
    /// Translate followed by a prepended Scale maps a unit point to scale × point + rect origin.
    /// For example, a 200-wide rect at (10, 20) gives scale 2 and sends (50, 30) to (110, 80).
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        float scale = rect.Width / DrawRegionWidth;

        Matrix matrix = new Matrix();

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
        FixPaintRect(ref targetRect, 1.618123f);
    }
}

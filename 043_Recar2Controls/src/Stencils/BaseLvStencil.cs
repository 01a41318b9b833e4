/*
 * Holds the shared geometry for single-line Lv stencils. Every size is given in a fixed 152 by 32
 * unit region, and SetScale maps that region onto the requested rectangle, so derived classes draw
 * with these constants at any size. FixPaintRect passes 4.75 to the base method, and 4.75 equals
 * 152 / 32.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils;

public abstract class BaseLvStencil : BasePlateControlStencil
{
    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;

    protected const float OuterRoundingRadius = 2.5f; // скругление по краям изделия
    protected const float InnerRoundingRadius = 1.5f; // скругление основной части знака
    protected const float BorderSize = 1.2f; // граница вокруг основного знака
    /// <summary>
    /// The main part is the region minus a border on each side: 152 - 2.4 = 149.6 wide and 32 - 2.4
    /// = 29.6 high.
    /// </summary>
    protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
    protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

    protected const float MainTextTopAlign = 5.5f;
    protected const float MainTextNumberSpacing = 15;
    protected const float MainTextSymbolSpacing = 16f;

    protected static readonly Rectangle DefaultPaintRect = new(0, 0, (int) DrawRegionWidth, (int) DrawRegionHeight);
    protected static readonly RectangleF DefaultPaintRectF = new(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF LetterSize = new(14, 17);
    protected static readonly SizeF SymbolSize = new(13, 21);
    protected static readonly SizeF DashSize = new(21, 17);

    protected BaseLvStencil() { }

    /// <summary>
    /// The factor comes from the width alone, so a target 304 wide gives 2 and the height follows
    /// the fixed aspect. Both calls use the default prepend order, so points are scaled first and
    /// then moved to rect.X, rect.Y.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
    {
        var scale = rect.Width / DrawRegionWidth;
        var m = new Matrix();

        if (rect.X != 0 || rect.Y != 0)
            m.Translate(rect.X, rect.Y);

        if (scale != 1)
            m.Scale(scale, scale);

        return m;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
        => BasePlateControlStencil.FixPaintRect(ref targetRect, 4.75f);
}

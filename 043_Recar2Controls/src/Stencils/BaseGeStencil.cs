/*
 * Sets up a fixed 152 by 32 drawing space with plate geometry constants, and maps that space onto
 * a caller's rectangle. SetScale builds a matrix that scales uniformly by the rectangle's width
 * over 152 and offsets by the rectangle's origin, so derived stencils can draw in fixed
 * coordinates. FixPaintRect passes the target rectangle to the base class adjustment with a fixed
 * 4.75 argument.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using Dalledor.Framework;
using Dalledor.Verify;

namespace Recar2.Controls.Stencils
{
  public abstract class BaseGeStencil : BasePlateControlStencil
  {
    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;
    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;
    protected const float MainPartWidth = 149.6f;
    protected const float MainPartHeight = 29.6f;
    protected const float MainTextTopAlign = 5f;
    protected const float MainTextNumberSpacing = 15f;
    protected const float MainTextSymbolSpacing = 16f;

    protected static readonly SizeF LetterSize = new SizeF(14.0f, 17.0f);
    protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);
    protected static readonly SizeF DashSize = new SizeF(21.0f, 17.0f);

    protected BaseGeStencil() { }

    protected static Matrix SetScale(Rectangle rect)
    {
      // Only the width sets the factor, so height follows the 152:32 ratio; e.g. a 304-wide
      // rectangle gives s = 2 on both axes.
      var s = rect.Width/DrawRegionWidth;

      var m = new Matrix(/*m11*/ 1, /*m12*/ 0, /*m21*/ 0, /*m22*/ 1, /*dx*/ 0, /*dy*/ 0);

      // Translate and Scale both prepend by default, so points are scaled first and then offset;
      // the offset (rect.X, rect.Y) stays in device units and is not multiplied by s.
      if (rect.X != 0 || rect.Y != 0)
        m.Translate(rect.X, rect.Y);

      if (s != 1)
        m.Scale(s, s);

      return m;
    }

    protected static void FixPaintRect(ref Rectangle targetRect)
    {
      BasePlateControlStencil.FixPaintRect(ref targetRect, 4.75f);
    }
  }
}

/*
 * Base stencil class that fixes a 152x32 design grid and its layout constants in those units. It
 * supplies a matrix that maps the grid onto any target rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils
  {
  internal abstract class BaseAbhStencil : BasePlateControlStencil
    {
    protected const float DrawRegionWidth = 152;
    protected const float DrawRegionHeight = 32;

    protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
    protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

    protected static readonly SizeF SymbolSize = new SizeF(13, 21);
    protected static readonly SizeF SmallSymbolSize = new SizeF(9, 15);
    protected static readonly SizeF DashSize = new SizeF(21, 17);

    protected const float OuterRoundingRadius = 2.5f;
    protected const float InnerRoundingRadius = 1.5f;
    protected const float BorderSize = 1.2f;
    protected const float MainPartWidth = 149.6f;
    protected const float MainPartWidthRegion = 110.200005f;
    protected const float MainPartHeight = 29.6f;
    protected const float MainTextTopAlign = 5;
    protected const float SmallTextTopAlign = 9;
    protected const float MainTextNumberSpacing = 15;
    protected const float MainTextSymbolSpacing = 16;
    protected const float RegionLeftOffset = 111.600006f;
    protected const float RegionWidth = 39.199993f;

    /// <summary>
    /// The scale comes from the width alone, so the grid keeps its aspect ratio and rect's height
    /// is ignored. In the default prepend order, scaling applies before translation. A rect of
    /// (10,5,304,64) gives scale 2 and maps grid point (152,32) to (314,69). A 152-wide rect at the
    /// origin gives the identity matrix.
    /// </summary>
    protected static Matrix SetScale(Rectangle rect)
      {
      float scale = rect.Width / DrawRegionWidth;
      Matrix matrix = new Matrix();
      if (rect.X != 0 || rect.Y != 0)
        matrix.Translate(rect.X, rect.Y);

      if (scale != 1)
        matrix.Scale(scale, scale);

      return matrix;
      }

    protected static void FixPaintRect(ref Rectangle targetRect)
      {
      FixPaintRect(ref targetRect, 4.75f);
      }
    }
  }

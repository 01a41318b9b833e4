/*
 * Holds the shared geometry for plate stencils drawn in a fixed 152 by 32 design space. The
 * constants place the border, the inner part and the glyphs, and SetScale and FixPaintRect map
 * that space onto the rectangle a caller paints into.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
   internal abstract class BaseKrStencil : BasePlateControlStencil
   {
      protected const float DrawRegionWidth = 152;
      protected const float DrawRegionHeight = 32;
      protected const float OuterRoundingRadius = 2.5f;
      protected const float InnerRoundingRadius = 1.5f;
      protected const float BorderSize = 1.2f;
      protected const float MainPartWidth = 149.6f;
      protected const float MainPartWidthRegion = 30.4f;
      protected const float MainPartHeight = 29.6f;
      protected const float MainTextTopAlign = 5f;
      protected const float MainTextNumberSpacing = 15f;
      protected const float MainTextSymbolSpacing = 16f;

      protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
      protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);
      protected static readonly SizeF SymbolSize = new SizeF(13, 21);
      protected static readonly SizeF DashSize = new SizeF(21, 17);

      protected BaseKrStencil()
      {

      }

      /// <summary>
      /// Only rect's width sets the scale. Scale is prepended after Translate, so a design point
      /// (x, y) lands at (rect.X + s*x, rect.Y + s*y); for a rect 304 wide, s = 304 / 152 = 2.
      /// </summary>
      protected static Matrix SetScale(Rectangle rect)
      {
         float scale = rect.Width/DrawRegionWidth;
         Matrix result = new Matrix();

         if(rect.X != 0 || rect.Y != 0)
         {
            result.Translate(rect.X, rect.Y);
         }
         if(scale != 1) { result.Scale(scale, scale); }
         return result;
      }

      /// <summary>
      /// 4.75 is DrawRegionWidth / DrawRegionHeight (152 / 32), the width-to-height ratio handed to
      /// the base overload.
      /// </summary>
      protected static void FixPaintRect(ref Rectangle targetRect)
      {
         FixPaintRect(ref targetRect, 4.75f);
      }
   }
}

/*
 * Shared geometry for plate stencils drawn in a fixed 152 by 32 design space: border width,
 * rounding radii, glyph sizes and text offsets, plus a helper that builds the transform mapping
 * that space onto a target rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Controls.Stencils {
   public abstract class BaseDeStencil : BasePlateControlStencil {
      protected const float DrawRegionWidth = 152;
      protected const float DrawRegionHeight = 32;

      protected const float OuterRoundingRadius = 2.5f;
      protected const float InnerRoundingRadius = 1.5f;

      protected const float BorderSize = 1.2f;

      /// <summary>
      /// With a 1.2 border on each side, the inner part is 152 - 2.4 = 149.6 wide and 29.6 high.
      /// </summary>
      protected const float MainPartWidth = DrawRegionWidth - BorderSize * 2;
      protected const float MainPartHeight = DrawRegionHeight - BorderSize * 2;

      protected readonly static Rectangle DefaultPaintRect = new Rectangle(0, 0, 152, 32);
      protected readonly static RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

      protected readonly static SizeF LetterSize = new SizeF(14, 17);
      protected readonly static SizeF SymbolSize = new SizeF(13, 21);
      protected readonly static SizeF DashSize = new SizeF(21, 17);

      protected const float MainTextTopAlign = 5;

      protected const float MainTextNumberSpacing = 15;

      protected const float MainTextSymbolSpacing = 16;

      protected BaseDeStencil() {
      }

      /// <summary>
      /// The scale comes from the width alone and is applied to both axes, so a 304-wide target
      /// gives 2 whatever its height; points are scaled first and then shifted by the rectangle
      /// origin.
      /// </summary>
      protected static Matrix SetScale(Rectangle rect) {
         var scale = rect.Width / DrawRegionWidth;
         var ret = new Matrix();
         if (rect.X != 0 || rect.Y != 0) {
            ret.Translate(rect.X, rect.Y);
         }

         if (scale != 1f) {
            ret.Scale(scale, scale);
         }

         return ret;
      }

      protected static void FixPaintRect(ref Rectangle targetRect) {
         FixPaintRect(ref targetRect, 4.75f);
      }
   }
}

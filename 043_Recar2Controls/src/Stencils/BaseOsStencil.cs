/*
 * Holds the shared geometry for a 152 by 32 unit single-row plate layout. FixPaintRect hands the
 * 152 / 32 = 4.75 aspect ratio to the base overload. SetScale builds the transform that drawing
 * code installs before painting in these design units.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor;
using Dalledor.Framework;

namespace Recar2.Controls.Stencils
{
	internal abstract class BaseOsStencil : BasePlateControlStencil
	{
		/// <summary>
		/// Design units: a 1.2 border on each side plus the 149.6 by 29.6 main part gives exactly
		/// 152 by 32. The region splits also add up to 152, as 39.4 + 111.4 + 1.2 and 111.6 + 39.2
		/// + 1.2.
		/// </summary>
		protected const float DrawRegionWidth = 152.0f;
		protected const float DrawRegionHeight = 32.0f;
		protected const float OuterRoundingRadius = 2.5f;
		protected const float InnerRoundingRadius = 1.5f;
		protected const float BorderSize = 1.2f;
		protected const float MainPartWidth = 149.6f;
		protected const float MainPartWidthWithRegion = 38.0f;
		protected const float MainPartHeight = 29.6f;
		protected const float RegionLeftOffset = 39.4f;
		protected const float RegionWidth = 111.4f;
		protected const float RegionRightMainPartWidth = 110.200005f;
		protected const float RegionRightMainPartHeight = 29.6f;
		protected const float RegionRightRegionLeftOffset = 111.6f;
		protected const float RegionRightRegionWidth = 39.2f;
		protected const float MainTextTopAlign = 5.0f;
		protected const float SmallTextTopAlign = 9.0f;
		protected const float MainTextNumberSpacing = 15.0f;
		protected const float MainTextSmallNumberSpacing = 11f;
		protected const float MainTextSymbolSpacing = 16f;

		protected static readonly Rectangle DefaultPaintRect = new Rectangle(0, 0, (int)DrawRegionWidth, (int)DrawRegionHeight);
		protected static readonly RectangleF DefaultPaintRectF = new RectangleF(0, 0, DrawRegionWidth, DrawRegionHeight);

		protected static readonly SizeF SymbolSize = new SizeF(13.0f, 21.0f);
		protected static readonly SizeF SymbolSmallSize = new SizeF(10.0f, 14.0f);
		protected static readonly SizeF DashSize = new SizeF(21.0f, 17.0f);

		/// <summary>
		/// The scale comes from the width alone, so a 304-wide rect gives 2.0. Scale is prepended
		/// after Translate, so points are scaled first and then moved to the rect's corner.
		/// </summary>
		protected static Matrix SetScale(Rectangle rect)
		{
			float scale = rect.Width / DrawRegionWidth;
			Matrix m = new Matrix();
			if(rect.X != 0 || rect.Y != 0)
				m.Translate(rect.X, rect.Y);
			if(scale != 1.0f)
				m.Scale(scale, scale);
			return m;
		}

		protected static void FixPaintRect(ref Rectangle targetRect)
		{
			FixPaintRect(ref targetRect, DrawRegionWidth / DrawRegionHeight);
		}

		protected BaseOsStencil() { }
	}
}

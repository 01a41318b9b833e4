/*
 * Builds rounded-rectangle outlines as GraphicsPath or Region objects and draws or fills them on a
 * Graphics. The draw and fill helpers create a path, use it and dispose of it at once. The public
 * builders hand a new path or region to the caller, who then owns it and must dispose of it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using SmoothingMode = System.Drawing.Drawing2D.SmoothingMode;

namespace Dalledor.GdiPlus
{
	public static class GraphicsExtensions
	{
		public static void DrawRoundedRectangle(this Graphics g, Pen pen, RectangleF rect, float cornerRadius)
		{
			using (var pth = GetRoundedRectangle(rect, cornerRadius))
			{
				g.DrawPath(pen, pth);
			}
		}

		public static void FillRoundedRectangle(this Graphics g, Brush brush, RectangleF rect, float cornerRadius)
		{
			using (var pth = GetRoundedRectangle(rect, cornerRadius))
			{
				g.FillPath(brush, pth);
			}
		}
		
		public static void FillRoundedRectangle(this Graphics g, Brush brush, RectangleF rect, float topLeftCorner, float topRightCorner, float bottomLeftCorner, float bottomRightCorner)
		{
			using (var pth = GetRoundedRectangle(rect, topLeftCorner, topRightCorner, bottomLeftCorner, bottomRightCorner))
			{
				g.FillPath(brush, pth);
			}
		}

		/// <summary>
		/// Fills before drawing so the border stroke lies on top of the filled interior.
		/// </summary>
		public static void FillRoundedRectangle(this Graphics g, Brush fillBrush, Pen borderPen, RectangleF rect, float cornerRadius)
		{
			using (var pth = GetRoundedRectangle(rect, cornerRadius))
			{
				g.FillPath(fillBrush, pth);
				g.DrawPath(borderPen, pth);
			}
		}

		/// <summary>
		/// Traces the corners clockwise from the top left, each a 90 degree arc in a box twice the
		/// radius wide, joined by straight edges; the right and bottom edges sit one unit inside
		/// the far side. For rect (0,0,100,50) and radius 10 the top edge runs from x 10 to 89 and
		/// the right edge lies on x 99.
		/// </summary>
		public static GraphicsPath GetRoundedRectangle(RectangleF rect, float arcRadius)
		{
			var l = rect.X;
			var t = rect.Y;
			var w = rect.Width;
			var h = rect.Height;
			var d = 2.0f * arcRadius;
			
      var path = new GraphicsPath();
      // A zero radius adds the plain rectangle, which uses the full width and height without the
      // one-unit inset.
      if (arcRadius == 0.0f)
      {
        path.AddRectangle(rect);
      }
      else
      {
        path.AddArc(l, t, d, d, 180, 90);
        path.AddLine(l + arcRadius, t, (l + w) - arcRadius - 1, t);
        path.AddArc((l + w) - d - 1, t, d, d, 270, 90);
        path.AddLine(l + w - 1, t + arcRadius, (l + w) - 1, (t + h) - arcRadius - 1);
        path.AddArc((l + w) - d - 1, (t + h) - d - 1, d, d, 0, 90);
        path.AddLine((l + w) - arcRadius - 1, t + h - 1, l + arcRadius, t + h - 1);
        path.AddArc(l, (t + h) - d - 1, d, d, 90, 90);
        path.AddLine(l, (t + h) - arcRadius - 1, l, t + arcRadius);
      }

      path.CloseFigure();
			
      return path;
		}

		/// <summary>
		/// Same corner order as the path builder, but the right and bottom edges lie on l + w and t
		/// + h and the right-hand arcs are one unit narrower; the temporary path is disposed once
		/// the Region has been built from it.
		/// </summary>
		public static Region GetRoundedRegion(RectangleF rect, float arcRadius)
		{
			var l = rect.X;
			var t = rect.Y;
			var w = rect.Width;
			var h = rect.Height;
			var d = 2.0f * arcRadius;
			
			using (var path = new GraphicsPath())
			{
        if (arcRadius == 0.0f)
        {
          path.AddRectangle(rect);
        }
        else
        {
          path.AddArc(l, t, d, d, 180, 90);
          path.AddLine(l + arcRadius, t, (l + w) - arcRadius + 1, t);
          path.AddArc((l + w) - d, t, d - 1, d, 270, 90);
          path.AddLine(l + w, t + arcRadius, l + w, (t + h) - arcRadius);
          path.AddArc((l + w) - d, (t + h) - d - 1, d - 1, d, 0, 90);
          path.AddLine((l + w) - arcRadius - 1, t + h, l + arcRadius, t + h);
          path.AddArc(l, (t + h) - d - 1, d, d, 90, 90);
          path.AddLine(l, (t + h) - arcRadius, l, t + arcRadius);
        }

        path.CloseFigure();
				
				return new Region(path);
      }
		}
		
		/// <summary>
		/// Each corner has its own radius; a zero radius skips that arc so the neighbouring edges
		/// meet at the bare corner, and CloseFigure joins the last edge back to the start.
		/// </summary>
		public static GraphicsPath GetRoundedRectangle(RectangleF rect, float topLeftCorner, float topRightCorner, float bottomLeftCorner, float bottomRightCorner)
		{
			var l = rect.X;
			var t = rect.Y;
			var w = rect.Width;
			var h = rect.Height;
			
			var path = new GraphicsPath();
			if (topLeftCorner != 0.0f)
			{
				path.AddArc(l, t, 2.0f * topLeftCorner, 2.0f * topLeftCorner, 180, 90);
			}
			path.AddLine(l + topLeftCorner, t, l + w - topRightCorner - 1, t);

			if (topRightCorner != 0.0f)
			{
				path.AddArc(l + w - 2.0f * topRightCorner - 1, t, 2.0f * topRightCorner, 2.0f * topRightCorner, 270, 90);
			}
			path.AddLine(l + w - 1, t + topRightCorner, l + w - 1, t + h - bottomRightCorner - 1);

			if (bottomRightCorner != 0.0f)
			{
				path.AddArc(l + w - 2.0f * bottomRightCorner - 1, t + h - 2.0f * bottomRightCorner - 1, 2.0f * bottomRightCorner, 2.0f * bottomRightCorner, 0, 90);
			}
			path.AddLine(l + w - bottomRightCorner - 1, t + h - 1, l + bottomLeftCorner, t + h - 1);

			if (bottomLeftCorner != 0.0f)
			{
				path.AddArc(l, t + h - 2.0f * bottomLeftCorner - 1, 2.0f * bottomLeftCorner, 2.0f * bottomLeftCorner, 90, 90);
			}
			path.AddLine(l, t + h - bottomLeftCorner - 1, l, t + topLeftCorner);

			path.CloseFigure();

			return path;
		}
	}
}

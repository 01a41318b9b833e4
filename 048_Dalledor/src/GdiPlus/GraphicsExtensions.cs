using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Versioning;

namespace Dalledor.GdiPlus;

[SupportedOSPlatform("windows")]
public static class GraphicsExtensions
{
	private static readonly bool IsMono = System.Type.GetType("Mono.Runtime") != null;

	public static void GdiFill(this Graphics graphics, Color color, Rectangle bounds)
	{
		Verify.Argument.IsNotNull(graphics);

		// Mono maps gdi32 to libgdiplus, which has no CreateSolidBrush: there a GDI+ brush fills,
		// with the alpha dropped as GDI drops it.
		if (IsMono)
		{
			using var brush = new SolidBrush(Color.FromArgb(color.R, color.G, color.B));
			graphics.FillRectangle(brush, bounds);
			return;
		}

		// While the handle is out, the Graphics must not be drawn on; finally returns it even if
		// the fill throws.
		nint hdc = graphics.GetHdc();
		try
		{
			// GDI calls through the handle do not apply the Graphics world transform, so bounds
			// are in the device context's pixels.
			Gdi.FillRectangle(hdc, color, bounds);
		}
		finally
		{
			graphics.ReleaseHdc(hdc);
		}
	}

	public static void DrawRoundedRectangle(this Graphics g, Pen pen, RectangleF rect, float cornerRadius)
	{
		using GraphicsPath path = GetRoundedRectangle(rect, cornerRadius);
		g.DrawPath(pen, path);
	}

	public static void FillRoundedRectangle(this Graphics g, Brush brush, RectangleF rect, float cornerRadius)
	{
		using GraphicsPath path = GetRoundedRectangle(rect, cornerRadius);
		g.FillPath(brush, path);
	}

	public static void FillRoundedRectangle(this Graphics g, Brush brush, RectangleF rect,
		float topLeftCorner, float topRightCorner, float bottomLeftCorner, float bottomRightCorner)
	{
		using GraphicsPath path = GetRoundedRectangle(rect, topLeftCorner, topRightCorner, bottomLeftCorner, bottomRightCorner);
		g.FillPath(brush, path);
	}

	public static void FillRoundedRectangle(this Graphics g, Brush fillBrush, Pen borderPen, RectangleF rect, float cornerRadius)
	{
		using GraphicsPath path = GetRoundedRectangle(rect, cornerRadius);
		// Fill first so the border pen draws over the fill's edge.
		g.FillPath(fillBrush, path);
		g.DrawPath(borderPen, path);
	}

	/// <summary>
	/// Outline shape for a pen: the right and bottom edges sit at X + Width - 1 and Y + Height - 1.
	/// The caller owns and disposes the returned path.
	/// </summary>
	public static GraphicsPath GetRoundedRectangle(RectangleF rect, float arcRadius)
	{
		float arcX = rect.X;
		float arcY = rect.Y;
		float arcDiameter = 2F * arcRadius;

		// The arcs are defined as a rectangle that are arc is part of, with a start angle and a sweep angle.

		GraphicsPath path = new GraphicsPath();

		// A zero radius takes the plain rectangle, which spans the full Width and Height with no
		// one-pixel inset.
		if (arcRadius == 0)
		{
			path.AddRectangle(rect);
		}
		else
		{
			// top left arc
			path.AddArc(arcX, arcY, arcDiameter, arcDiameter, 180, 90);

			// top line
			path.AddLine(arcX + arcRadius, arcY, arcX + rect.Width - arcRadius - 1, arcY);

			// top right arc
			path.AddArc(arcX + rect.Width - arcDiameter - 1, arcY, arcDiameter, arcDiameter, 270, 90);

			// right line
			path.AddLine(arcX + rect.Width - 1, arcY + arcRadius, arcX + rect.Width - 1, arcY + rect.Height - arcRadius - 1);

			// bottom right arc
			path.AddArc(arcX + rect.Width - arcDiameter - 1, arcY + rect.Height - arcDiameter - 1, arcDiameter, arcDiameter, 0, 90);

			// bottom line
			path.AddLine(arcX + rect.Width - arcRadius - 1, arcY + rect.Height - 1, arcX + arcRadius, arcY + rect.Height - 1);

			// bottom left arc
			path.AddArc(arcX, arcY + rect.Height - arcDiameter - 1, arcDiameter, arcDiameter, 90, 90);

			// left line
			path.AddLine(arcX, arcY + rect.Height - arcRadius - 1, arcX, arcY + arcRadius);
		}

		// Closing joins the left line back to the first arc so the outline has no gap.
		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// Unlike GetRoundedRectangle, edges here reach X + Width and Y + Height. The path is disposed
	/// on return; the Region is the caller's to dispose.
	/// </summary>
	public static Region GetRoundedRegion(RectangleF rect, float arcRadius)
	{
		float arcX = rect.X;
		float arcY = rect.Y;
		float arcDiameter = 2F * arcRadius;

		// The arcs are defined as a rectangle that are arc is part of, with a start angle and a sweep angle.

		using GraphicsPath path = new GraphicsPath();
		if (arcRadius == 0)
		{
			path.AddRectangle(rect);
		}
		else
		{
			// top left arc
			path.AddArc(arcX, arcY, arcDiameter, arcDiameter, 180, 90);

			// top line
			path.AddLine(arcX + arcRadius, arcY, arcX + rect.Width - arcRadius + 1, arcY);

			// top right arc
			path.AddArc(arcX + rect.Width - arcDiameter, arcY, arcDiameter - 1, arcDiameter, 270, 90);

			// right line
			path.AddLine(arcX + rect.Width, arcY + arcRadius, arcX + rect.Width, arcY + rect.Height - arcRadius);

			// bottom right arc
			path.AddArc(arcX + rect.Width - arcDiameter, arcY + rect.Height - arcDiameter - 1, arcDiameter - 1, arcDiameter, 0, 90);

			// bottom line
			path.AddLine(arcX + rect.Width - arcRadius - 1, arcY + rect.Height, arcX + arcRadius, arcY + rect.Height);

			// bottom left arc
			path.AddArc(arcX, arcY + rect.Height - arcDiameter - 1, arcDiameter, arcDiameter, 90, 90);

			// left line
			path.AddLine(arcX, arcY + rect.Height - arcRadius, arcX, arcY + arcRadius);
		}

		path.CloseFigure();
		return new Region(path);
	}

	/// <summary>
	/// A zero corner adds no arc and leaves that corner square.
	/// </summary>
	public static GraphicsPath GetRoundedRectangle(RectangleF rect,
		float topLeftCorner, float topRightCorner, float bottomLeftCorner, float bottomRightCorner)
	{
		float arcX = rect.X;
		float arcY = rect.Y;

		GraphicsPath path = new GraphicsPath();

		// top left arc
		if (topLeftCorner != 0)
		{
			path.AddArc(arcX, arcY, 2f * topLeftCorner, 2f * topLeftCorner, 180, 90);
		}

		// top line
		path.AddLine(arcX + topLeftCorner, arcY, arcX + rect.Width - topRightCorner - 1, arcY);

		// top right arc
		if (topRightCorner != 0)
		{
			path.AddArc(arcX + rect.Width - 2f * topRightCorner - 1, arcY, 2f * topRightCorner, 2f * topRightCorner, 270, 90);
		}

		// right line
		path.AddLine(arcX + rect.Width - 1, arcY + topRightCorner, arcX + rect.Width - 1, arcY + rect.Height - bottomRightCorner - 1);

		// bottom right arc
		if (bottomRightCorner != 0)
		{
			path.AddArc(arcX + rect.Width - 2f * bottomRightCorner - 1, arcY + rect.Height - 2f * bottomRightCorner - 1, 2f * bottomRightCorner, 2f * bottomRightCorner, 0, 90);
		}

		// bottom line
		path.AddLine(arcX + rect.Width - bottomRightCorner - 1, arcY + rect.Height - 1, arcX + bottomLeftCorner, arcY + rect.Height - 1);

		// bottom left arc
		if (bottomLeftCorner != 0)
		{
			path.AddArc(arcX, arcY + rect.Height - 2f * bottomLeftCorner - 1, 2f * bottomLeftCorner, 2f * bottomLeftCorner, 90, 90);
		}

		// left line
		path.AddLine(arcX, arcY + rect.Height - bottomLeftCorner - 1, arcX, arcY + topLeftCorner);

		path.CloseFigure();
		return path;
	}
}

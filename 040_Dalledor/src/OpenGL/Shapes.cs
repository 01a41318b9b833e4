using System;
using System.Drawing;

namespace Dalledor.OpenGL
{
	/// <summary>
	/// Plain shapes drawn with OpenGL in the widgets' pixel coordinates (the projection set by
	/// OpenGLRenderContext). A colour that is not opaque is blended over what is drawn.
	/// </summary>
	public static class Shapes
	{
		const int EllipseSegments = 48;

		public static void FillRectangle(Rectangle rectangle, Color color)
		{
			Draw(PrimitiveType.Quads, color, () =>
			{
				Gl.Vertex2(rectangle.Left, rectangle.Top);
				Gl.Vertex2(rectangle.Right, rectangle.Top);
				Gl.Vertex2(rectangle.Right, rectangle.Bottom);
				Gl.Vertex2(rectangle.Left, rectangle.Bottom);
			});
		}

		/// <summary>
		/// Outlines the rectangle's edge pixels, as Graphics.DrawRectangle does for
		/// (X, Y, Width - 1, Height - 1).
		/// </summary>
		public static void DrawRectangle(Rectangle rectangle, Color color)
		{
			Draw(PrimitiveType.LineLoop, color, () =>
			{
				Gl.Vertex2(rectangle.Left, rectangle.Top);
				Gl.Vertex2(rectangle.Right - 1, rectangle.Top);
				Gl.Vertex2(rectangle.Right - 1, rectangle.Bottom - 1);
				Gl.Vertex2(rectangle.Left, rectangle.Bottom - 1);
			});
		}

		public static void FillEllipse(Rectangle rectangle, Color color)
		{
			var rx = rectangle.Width / 2f;
			var ry = rectangle.Height / 2f;
			var cx = rectangle.X + rx;
			var cy = rectangle.Y + ry;
			Draw(PrimitiveType.TriangleFan, color, () =>
			{
				Gl.Vertex2(cx, cy);
				for (var i = 0; i <= EllipseSegments; i++)
				{
					var angle = 2 * System.Math.PI * i / EllipseSegments;
					Gl.Vertex2(cx + (float)(rx * System.Math.Cos(angle)), cy + (float)(ry * System.Math.Sin(angle)));
				}
			});
		}

		static void Draw(PrimitiveType primitive, Color color, Action vertices)
		{
			var blend = color.A < 255;
			if (blend)
			{
				Gl.Enable(EnableCap.Blend);
				Gl.BlendFunc(BlendingFactor.SrcAlpha, BlendingFactor.OneMinusSrcAlpha);
			}

			Gl.Begin(primitive);
			Gl.Color4(color.R, color.G, color.B, color.A);
			vertices();
			Gl.End();

			if (blend)
			{
				Gl.Disable(EnableCap.Blend);
			}
		}
	}
}

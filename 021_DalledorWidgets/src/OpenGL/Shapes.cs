using System.Drawing;

namespace Dalledor.Widgets.OpenGL
{
	/// <summary>
	/// The shapes of <see cref="Dalledor.OpenGL.Shapes"/>, under the name the widgets of
	/// Dalledor.Widgets reach as OpenGL.Shapes.
	/// </summary>
	public static class Shapes
	{
		public static void FillRectangle(Rectangle rectangle, Color color) => Dalledor.OpenGL.Shapes.FillRectangle(rectangle, color);

		public static void DrawRectangle(Rectangle rectangle, Color color) => Dalledor.OpenGL.Shapes.DrawRectangle(rectangle, color);
	}
}

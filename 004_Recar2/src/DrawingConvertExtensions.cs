/*
 * Converts sizes and rectangles both ways between System.Drawing and Dalledor.Primitives by
 * copying each component one to one. Rectangles copy X, Y, Width and Height, so a converted
 * rectangle keeps its origin and extent, not its far corner.
 */
using Dalledor;
using Dalledor.Primitives;

namespace Recar2
{
	public static class DrawingConvertExtensions
	{
		public static Size ToSize(this System.Drawing.Size size)
		{
			return new Size(size.Width, size.Height);
		}

		public static System.Drawing.Size ToSize(this Size size)
		{
			return new System.Drawing.Size(size.Width, size.Height);
		}

		public static Rectangle ToRect(this System.Drawing.Rectangle rect)
		{
			return new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public static System.Drawing.Rectangle ToRect(this Rectangle rect)
		{
			return new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
		}
	}
}

/*
 * Rectangle helpers: ApplyPadding shrinks a rectangle by a padding, ApplyMargin grows it by a
 * margin, and ToNative converts it to an edge-based RECT.
 */
using System.Drawing;
using System.Windows.Forms;

using Native;

namespace Dalledor.Widgets
{
	internal static class RectangleExtensions
	{
		public static Rectangle ApplyPadding(this Rectangle rectangle, Padding padding) => new Rectangle(rectangle.X + padding.Left, rectangle.Y + padding.Top, rectangle.Width - padding.Horizontal, rectangle.Height - padding.Vertical);

		public static Rectangle ApplyMargin(this Rectangle rectangle, Padding margin) => new Rectangle(rectangle.X - margin.Left, rectangle.Y - margin.Top, rectangle.Width + margin.Horizontal, rectangle.Height + margin.Vertical);

		/// <summary>
		/// RECT takes right and bottom coordinates rather than width and height.
		/// </summary>
		public static RECT ToNative(this Rectangle rectangle) => new RECT(rectangle.X, rectangle.Y, rectangle.Right, rectangle.Bottom);
	}
}

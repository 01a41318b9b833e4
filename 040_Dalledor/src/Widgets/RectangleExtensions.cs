/*
 * Rectangle helpers for layout: padding shrinks a rectangle inward, a margin grows it outward, and
 * ToNative converts to the native RECT edge form.
 */
using System.Drawing;
using System.Windows.Forms;
using Native;

namespace Dalledor.Widgets
{
    internal static class RectangleExtensions
    {
        public static Rectangle ApplyPadding(this Rectangle rectangle, Padding padding)
        {
            // Example: (10,10,100,50) with padding 5 on all sides becomes (15,15,90,40).
            return new Rectangle(rectangle.X + padding.Left, rectangle.Y + padding.Top, rectangle.Width - padding.Horizontal, rectangle.Height - padding.Vertical);
        }

        public static Rectangle ApplyMargin(this Rectangle rectangle, Padding margin)
        {
            return new Rectangle(rectangle.X - margin.Left, rectangle.Y - margin.Top, rectangle.Width + margin.Horizontal, rectangle.Height + margin.Vertical);
        }

        public static RECT ToNative(this Rectangle rectangle)
        {
            // RECT takes right and bottom edges rather than width and height.
            return new RECT(rectangle.X, rectangle.Y, rectangle.Right, rectangle.Bottom);
        }
    }
}

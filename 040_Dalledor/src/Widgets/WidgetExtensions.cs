using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Provides the extension methods for the <see cref="Widget"/> class.
    /// </summary>
    public static class WidgetExtensions
    {
        /// <summary>
        /// Calculates the absolute screen coordinates of the specified point that is defined relative to the client area of a widget.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance whose client area will be used for conversion of coordinates.
        /// </param>
        /// <param name="point">
        /// The client coordinate <see cref="Point"/> to convert to screen coordinates.
        /// </param>
        /// <returns>
        /// A <see cref="Point"/> that represents screen coordinates converted from the specified client coordinates.
        /// </returns>
        /// <remarks>
        /// The resulting coordinates may be relative to either the upper-left corner of the primary monitor or the virtual screen (for multidisplay scenarios),
        /// depending on the underlying rendering framework.
        /// </remarks>
        public static Point PointToScreen(this Widget widget, Point point)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            var result = point;

            // Each widget's Left and Top are added up through every ancestor, e.g. point (3,4) in
            // a child at (10,20) whose parent is at (5,5) becomes (18,29).
            while (widget != null)
            {
                result.X += widget.Left;
                result.Y += widget.Top;
                widget = widget.Parent;
            }

            return result;
        }

        /// <summary>
        /// Calculates the client coordinates of the specified point that is defined relative to the absolute screen coordinates.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance whose client area will be used for conversion of coordinates.
        /// </param>
        /// <param name="point">
        /// The screen coordinate <see cref="Point"/> to convert to client coordinates.
        /// </param>
        /// <returns>
        /// A <see cref="Point"/> that represents client coordinates converted from the specified screen coordinates.
        /// </returns>
        /// <remarks>
        /// The specified coordinates may be relative to either the upper-left corner of the primary monitor or the virtual screen (for multidisplay scenarios),
        /// depending on the underlying rendering framework.
        /// </remarks>
        public static Point PointToClient(this Widget widget, Point point)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            var result = point;

            // This is the reverse of PointToScreen: every ancestor offset is subtracted.
            while (widget != null)
            {
                result.X -= widget.Left;
                result.Y -= widget.Top;
                widget = widget.Parent;
            }

            return result;
        }

        /// <summary>
        /// Calculates the client area for a <see cref="Widget"/> based on the absolute screen coordinate size and position in parent coordinates.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance whose client area will be used for conversion of coordinates.
        /// </param>
        /// <param name="rectangle">
        /// A <see cref="Rectangle"/> that represents the absolute screen coordinate size and position in parent coordinates.
        /// </param>
        /// <returns>
        /// A <see cref="Rectangle"/> that represents the client area for the widget.
        /// </returns>
        /// <remarks>
        /// The resulting coordinates may be relative to either the upper-left corner of the primary monitor or the virtual screen (for multidisplay scenarios),
        /// depending on the underlying rendering framework.
        /// </remarks>
        public static Rectangle RectangleToClient(this Widget widget, Rectangle rectangle)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            var location = rectangle.Location;

            while (widget != null)
            {
                location.X -= widget.Left;
                location.Y -= widget.Top;
                widget = widget.Parent;
            }

            // Only the location is converted; the size is kept unchanged.
            return new Rectangle(location, rectangle.Size);
        }

        /// <summary>
        /// Calculates the absolute screen coordinate size and position in parent coordinates
        /// based on the client area for a <see cref="Widget"/>.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance whose client area will be used for conversion of coordinates.
        /// </param>
        /// <param name="rectangle">
        /// A <see cref="Rectangle"/> that represents the absolute screen coordinate size and position in parent coordinates.
        /// </param>
        /// <returns>
        /// A <see cref="Rectangle"/> that represents the absolute screen coordinate size and position in parent coordinates.
        /// </returns>
        /// <remarks>
        /// The resulting coordinates may be relative to either the upper-left corner of the primary monitor or the virtual screen (for multidisplay scenarios),
        /// depending on the underlying rendering framework.
        /// </remarks>
        public static Rectangle RectangleToScreen(this Widget widget, Rectangle rectangle)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            var location = rectangle.Location;

            while (widget != null)
            {
                location.X += widget.Left;
                location.Y += widget.Top;
                widget = widget.Parent;
            }

            return new Rectangle(location, rectangle.Size);
        }

        /// <summary>
        /// Sets the bounds of the widget to dock in its parent and resize it to fill all the free space of its parent.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance for which bounds are being set.
        /// </param>
        /// <param name="margin">
        /// The <see cref="Padding"/> of the widget which specifies the possition of its bounds relative to the its parent's ones.
        /// </param>
        /// <param name="dock">
        /// A <see cref="DockStyle"/> that represents the widget docking mode.
        /// </param>
        private static void DockCore(Widget widget, Padding margin, DockStyle dock)
        {
            // Only perform layout when the widget is attached to a parent.
            if (widget.Parent == null)
            {
                // A widget with no parent is left untouched, because there is no size to lay it
                // out against.
                return;
            }

            // Get the parent's size.
            var parentSize = widget.Parent.Size;

            switch (dock)
            {
                case DockStyle.Fill:
                    // Fill subtracts the margin on both sides, e.g. a 200x100 parent with a 10
                    // margin all round gives (10,10,180,80).
                    widget.Bounds = new Rectangle(
                        margin.Left, margin.Top,
                        parentSize.Width - margin.Horizontal, parentSize.Height - margin.Vertical);
                    break;

                case DockStyle.Bottom:
                    // Bottom keeps the widget's height and places it margin.Bottom above the
                    // parent's lower edge; margin.Top is ignored.
                    widget.Bounds = new Rectangle(
                        margin.Left, parentSize.Height - (widget.Height + margin.Bottom),
                        parentSize.Width - margin.Horizontal, widget.Height);
                    break;

                case DockStyle.Left:
                    widget.Bounds = new Rectangle(
                        margin.Left, margin.Top,
                        widget.Width, parentSize.Height - margin.Vertical);
                    break;

                case DockStyle.Top:
                    widget.Bounds = new Rectangle(
                        margin.Left, margin.Top,
                        parentSize.Width - margin.Horizontal, widget.Height);
                    break;

                case DockStyle.Right:
                    // Right keeps the widget's width and places it margin.Right from the parent's
                    // right edge; margin.Left is ignored.
                    widget.Bounds = new Rectangle(
                        parentSize.Width - (margin.Right + widget.Width), margin.Top,
                        widget.Width, parentSize.Height - margin.Vertical);
                    break;
            }
        }

        /// <summary>
        /// Sets the position of the widget at the center of its parent widget.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance which should be centered inside its parent.
        /// </param>
        /// <param name="margin">
        /// The <see cref="Padding"/> of the widget which specifies the possition of its bounds relative to the its parent's ones.
        /// </param>
        private static void CenterParentCore(this Widget widget, Padding margin)
        {
            // Only perform layout when the widget is attached to a parent.
            if (widget.Parent == null)
            {
                return;
            }

            var parentSize = widget.Parent.Size;
            // Integer division rounds toward zero, e.g. a 101-wide parent with a 50-wide widget
            // gives X = 25.
            widget.Location = new Point(
                margin.Left + (parentSize.Width - (margin.Horizontal + widget.Width)) / 2,
                margin.Top + (parentSize.Height - (margin.Vertical + widget.Height)) / 2);
        }

        /// <summary>
        /// Sets the bounds of the widget to dock in its parent and resize it to fill all the free space of its parent.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance for which bounds are being set.
        /// </param>
        /// <param name="dock">
        /// A <see cref="DockStyle"/> that represents the widget docking mode.
        /// </param>
        public static void Dock(this Widget widget, DockStyle dock)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            DockCore(widget, Padding.Empty, dock);
        }

        /// <summary>
        /// Sets the bounds of the widget to dock in its parent and resize it to fill all the free space of its parent.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance for which bounds are being set.
        /// </param>
        /// <param name="margin">
        /// The <see cref="Padding"/> of the widget which specifies the possition of its bounds relative to the its parent's ones.
        /// </param>
        /// <param name="dock">
        /// A <see cref="DockStyle"/> that represents the widget docking mode.
        /// </param>
        public static void Dock(this Widget widget, Padding margin, DockStyle dock)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            DockCore(widget, margin, dock);
        }

        /// <summary>
        /// Sets the position of the widget at the center of its parent widget.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance which should be centered inside its parent.
        /// </param>
        public static void CenterParent(this Widget widget)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            CenterParentCore(widget, Padding.Empty);
        }

        /// <summary>
        /// Sets the position of the widget at the center of its parent widget.
        /// </summary>
        /// <param name="widget">
        /// A <see cref="Widget"/> instance which should be centered inside its parent.
        /// </param>
        /// <param name="margin">
        /// The <see cref="Padding"/> of the widget which specifies the possition of its bounds relative to the its parent's ones.
        /// </param>
        public static void CenterParent(this Widget widget, Padding margin)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            CenterParentCore(widget, margin);
        }
    }
}

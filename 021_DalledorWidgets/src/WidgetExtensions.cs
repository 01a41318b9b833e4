using System.Windows.Forms;
using System.Drawing;
using Dalledor;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Включает методы расширения для виджетов.
    /// </summary>
    public static class WidgetExtensions
    {

        /// <summary>
        /// Выполняет преобразование координат виджета в экранные.
        /// </summary>
        /// <param name="widget">Виджет, координаты которого необходимо преобразовать.</param>
        /// <param name="point">Координаты точки, подлежащие преобразованию.</param>
        /// <returns>Координаты преобразованной точки.</returns>
        public static Point PointToScreen(this Widget widget, Point point)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            Point coord = point;
            // Adds the offsets of the widget and every ancestor, so the result is relative to the
            // top of the widget tree, not the screen.
            while (widget != null)
            {
                coord.X += widget.Left;
                coord.Y += widget.Top;
                widget = widget.Parent;
            }
            return coord;
        }
        /// <summary>
        /// Выполняет преобразование координат точки, расположенной на экране, в координаты формы, которая содержит указанный виджет.
        /// </summary>
        /// <param name="widget">Виждет, от представления которого выполняется преобразование.</param>
        /// <param name="point">Координаты точки, подлежащие преобразованию.</param>
        /// <returns>Координаты преобразованной точки.</returns>
        public static Point PointToClient(this Widget widget, Point point)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            Point coord = point;
            // Subtracts every ancestor's offset; for example, with a widget at (10, 5) in a parent
            // at (100, 50), the point (130, 70) becomes (20, 15).
            while (widget != null)
            {
                coord.X -= widget.Left;
                coord.Y -= widget.Top;
                widget = widget.Parent;
            }
            return coord;
        }
        /// <summary>
        /// Выполняет преобразование координат прямоугольника, расположенного на экране, в координаты формы, которая содержит указанный виджет.
        /// </summary>
        /// <param name="widget">Виджет, от представления которого выполняется преобразование.</param>
        /// <param name="rectangle">Координаты прямоугольника, которые необходимо преобразовать.</param>
        /// <returns>Координаты преобразованного прямоугольника.</returns>
        public static Rectangle RectangleToClient(this Widget widget, Rectangle rectangle)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            Point coord = rectangle.Location;
            while (widget != null)
            {
                coord.X -= widget.Left;
                coord.Y -= widget.Top;
                widget = widget.Parent;
            }
            // Only the position moves; the size is kept.
            return new Rectangle(coord, rectangle.Size);
        }
        /// <summary>
        /// Выполняет преобразование координат прямоугольника, расположенного в представлении виджета, в экранные.
        /// </summary>
        /// <param name="widget">Виджет, координаты представления которого необходимо преобразовать.</param>
        /// <param name="rectangle">Координаты прямоугольника, координаты которого следует преобразовать.</param>
        /// <returns>Координаты преобразованного прямоугольника.</returns>
        public static Rectangle RectangleToScreen(this Widget widget, Rectangle rectangle)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            Point coord = rectangle.Location;
            while (widget != null)
            {
                coord.X += widget.Left;
                coord.Y += widget.Top;
                widget = widget.Parent;
            }
            return new Rectangle(coord, rectangle.Size);
        }
        /// <summary>
        /// Выполняет стыковку указанного виджета в соответствии с заданным параметром DockStyle.
        /// </summary>
        /// <param name="widget">Виджет, для которого выполняется стыковка.</param>
        /// <param name="dock">Режим стыковки, в соответствии с которым следует выполнять стыковку.</param>
        private static void DockCore(Widget widget, Padding margin, DockStyle dock)
        {
            // A widget without a parent is left unchanged.
            if (widget.Parent == null)
            {
                return;
            }
            Size size = widget.Parent.Size;
            switch (dock)
            {
                // Fill example: parent 200x100 with a margin of 10 on every side gives bounds (10,
                // 10, 180, 80).
                case DockStyle.Fill: widget.Bounds = new Rectangle(margin.Left, margin.Top, size.Width - margin.Horizontal, size.Height - margin.Vertical); break;
                // Bottom keeps the widget's height; with parent height 100, height 20 and bottom
                // margin 5, Y is 75.
                case DockStyle.Bottom: widget.Bounds = new Rectangle(margin.Left, size.Height - (widget.Height + margin.Bottom), size.Width - margin.Horizontal, widget.Height); break;
                case DockStyle.Left: widget.Bounds = new Rectangle(margin.Left, margin.Top, widget.Width, size.Height - margin.Vertical); break;
                case DockStyle.Top: widget.Bounds = new Rectangle(margin.Left, margin.Top, size.Width - margin.Horizontal, widget.Height); break;
                // Right keeps the widget's width; with parent width 200, width 30 and right margin
                // 5, X is 165.
                case DockStyle.Right: widget.Bounds = new Rectangle(size.Width - (margin.Right + widget.Width), margin.Top, widget.Width, size.Height - margin.Vertical); break;
            }
        }
        /// <summary>
        /// Расположает виджет в центре (относительно) окна.
        /// </summary>
        /// <param name="margin">Отступы от краев.</param>
        private static void CenterParentCore(this Widget widget, Padding margin)
        {
            if (widget.Parent == null)
            {
                return;
            }
            Size size = widget.Parent.Size;
            // Centres inside the parent minus the margins; parent 200 wide, widget 50, no margin
            // gives X = 75. Integer division rounds toward zero, and a widget larger than the
            // space gets a position before the margin.
            widget.Location = new Point(margin.Left + (size.Width - (margin.Horizontal + widget.Width)) / 2, margin.Top + (size.Height - (margin.Vertical + widget.Height)) / 2);
        }
        /// <summary>
        /// Выполняет стыковку указанного виджета в соответствии с заданным параметром DockStyle.
        /// </summary>
        /// <param name="widget">Виджет, для которого выполняется стыковка.</param>
        /// <param name="dock">Режим стыковки, в соответствии с которым следует выполнять стыковку.</param>
        public static void Dock(this Widget widget, DockStyle dock)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            DockCore(widget, Padding.Empty, dock);
        }
        /// <summary>
        /// Выполняет стыковку указанного виджета в соответствии с заданным параметром DockStyle.
        /// </summary>
        /// <param name="widget">Виджет, для которого выполняется стыковка.</param>
        /// <param name="margin">Отступы от краев.</param>
        /// <param name="dock">Режим стыковки, в соответствии с которым следует выполнять стыковку.</param>
        public static void Dock(this Widget widget, Padding margin, DockStyle dock)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            DockCore(widget, margin, dock);
        }
        /// <summary>
        /// Расположает виджет в центре (относительно) окна.
        /// </summary>
        public static void CenterParent(this Widget widget)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            CenterParentCore(widget, Padding.Empty);
        }
        /// <summary>
        /// Расположает виджет в центре (относительно) окна.
        /// </summary>
        /// <param name="margin">Отступы от краев.</param>
        public static void CenterParent(this Widget widget, Padding margin)
        {
            Verify.Argument.IsNotNull(widget, "widget");
    
            CenterParentCore(widget, margin);
        }
    }
}

/*
 * Lays visible children out one after another along the orientation. Each child goes at a running
 * offset that adds its leading margin, its width or height, and its trailing margin. Arrangement
 * is redone when the orientation changes, when a child is added or removed, and when a child's
 * size, visibility or layout changes. The child handlers are attached on add and detached on
 * remove. Only positions are set: the other coordinate is 0 and sizes are untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Представляет панель, располагающую видимые дочерние виджеты друг за другом.
    /// </summary>
    public class StackPanelWidget : Widget
    {
        /// <summary>
        /// Starts as Horizontal; a change rearranges children before OrientationChanged is raised.
        /// </summary>
        private Orientation _orientation;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="StackPanelWidget"/>.
        /// </summary>
        public StackPanelWidget() : base(WidgetFlags.None)
        {
            _orientation = Orientation.Horizontal;
        }

        /// <summary>
        /// Возвращает или задает ориентацию дочерних виджетов.
        /// </summary>
        public Orientation Orientation
        {
            get { return _orientation; }
            set {
                if (_orientation != value) {
                    _orientation = value;

                    ArrangeChildren();
                    OnOrientationChnaged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Происходит при изменении ориентации дочерних виджетов.
        /// </summary>
        public event EventHandler OrientationChanged
        {
            // Handlers are kept in the inherited Events list under the OrientationChangedEvent
            // key.
            add { Events.AddHandler(OrientationChangedEvent, value); }
            remove { Events.RemoveHandler(OrientationChangedEvent, value); }
        }

        /// <summary>
        /// Выбрасывает событие <see cref="OrientationChanged"/>.
        /// </summary>
        /// <param name="e">
        /// Экземпляр класса <see cref="EventArgs"/>, содержащий данные о событии.
        /// </param>
        protected virtual void OnOrientationChnaged(EventArgs e) => Events.Raise(this, OrientationChangedEvent, e);

        /// <inheritdoc />
        protected override void OnWidgetAdded(WidgetEventArgs e)
        {
            Widget addedWidget = e.Widget;
            // These subscriptions keep the stack current when a child resizes, is hidden or shown,
            // or changes its layout.
            addedWidget.SizeChanged += OnChildWidgetSizeChanged;
            addedWidget.IsVisibleChanged += OnChildWidgetIsVisibleChanged;
            addedWidget.LayoutChanged += OnChildWidgetLayoutChanged;

            ArrangeChildren();
            base.OnWidgetAdded(e);
        }

        /// <inheritdoc />
        protected override void OnWidgetRemoved(WidgetEventArgs e)
        {
            Widget removedWidget = e.Widget;
            removedWidget.SizeChanged -= OnChildWidgetSizeChanged;
            removedWidget.IsVisibleChanged -= OnChildWidgetIsVisibleChanged;
            removedWidget.LayoutChanged -= OnChildWidgetLayoutChanged;

            ArrangeChildren();
            base.OnWidgetRemoved(e);
        }

        /// <summary>
        /// Each child change rebuilds the whole arrangement from the first child.
        /// </summary>
        private void OnChildWidgetSizeChanged(object sender, EventArgs e) => ArrangeChildren();

        private void OnChildWidgetIsVisibleChanged(object sender, EventArgs e) => ArrangeChildren();

        private void OnChildWidgetLayoutChanged(object sender, EventArgs e) => ArrangeChildren();

        private void ArrangeChildren()
        {
            // With no children there is nothing to place.
            if (!HasChildren) {
                return;
            }

            int offset = 0;
            switch (Orientation) {
            case Orientation.Horizontal:
                foreach (Widget child in Children) {
                    // Hidden children take no space and keep their previous Location.
                    if (!child.IsVisible) {
                        continue;
                    }

                    if (child.Layout != null) {
                        // Margins add gaps along the stacking axis only: children 50 and 30 wide
                        // with left and right margins of 5 land at x 5 and x 65.
                        offset += child.Layout.Margin.Left;
                    }

                    int childWidth = child.Width;
                    // Cross-axis margins are ignored; every child sits at 0 on the other axis.
                    child.Location = new Point(offset, 0);
                    offset += childWidth;

                    if (child.Layout != null) {
                        offset += child.Layout.Margin.Right;
                    }
                }
                break;
            case Orientation.Vertical:
                // Mirrors the horizontal case with Top, Height and Bottom.
                foreach (Widget child in Children) {
                    if (!child.IsVisible) {
                        continue;
                    }

                    if (child.Layout != null) {
                        offset += child.Layout.Margin.Top;
                    }

                    int childHeight = child.Height;
                    child.Location = new Point(0, offset);
                    offset += childHeight;

                    if (child.Layout != null) {
                        offset += child.Layout.Margin.Bottom;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Key object that identifies OrientationChanged in the Events list.
        /// </summary>
        private static readonly object OrientationChangedEvent = new object();
    }
}

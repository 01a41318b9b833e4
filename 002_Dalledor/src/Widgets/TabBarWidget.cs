/*
 * Lays out tab header children in a row, keeps one of them selected, and paints the strip behind
 * them. Adding a child subscribes to its size and click events, selects it when nothing is
 * selected yet, and re-arranges the row. A click selects the clicked child, and removal
 * unsubscribes and clears the selection if that child was selected. IsOnTop decides whether the
 * baseline runs along the bottom or the top edge. Under the selected tab the baseline is drawn
 * white, so the tab looks joined to what lies beyond it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    internal class TabBarWidget : Widget
    {
        /// <summary>
        /// Key under which SelectedTabChanged handlers are stored in the widget's Events list.
        /// </summary>
        private static readonly object SelectedTabChangedEvent = new object();

        private TabHeaderWidget _selectedTab;

        public event EventHandler SelectedTabChanged 
        { 
            add => Events.AddHandler(SelectedTabChangedEvent, value);
            remove => Events.RemoveHandler(SelectedTabChangedEvent, value);
        }

        protected virtual void OnSelectedTabChanged(EventArgs e)
            => Events.Raise(this, SelectedTabChangedEvent, e);

        /// <summary>
        /// A plain property, like TabAlignment: changing it does not re-arrange the children until
        /// the next size change or the next child added or removed.
        /// </summary>
        public bool IsOnTop { get; set; } = true;

        public TabBarWidget()
            : base(WidgetFlags.AutoSize)
        {
        }

        public LeftRightAlignment TabAlignment { get; set; }

        public TabHeaderWidget SelectedTab
        {
            get => _selectedTab;
            set
            {
                // The old tab is deselected before the new one is selected, so this bar leaves
                // only one header selected. The event fires after the repaint request, and only on
                // a real change.
                if (_selectedTab != value)
                {
                    if (_selectedTab != null)
                    {
                        _selectedTab.IsSelected = false;
                    }

                    _selectedTab = value;

                    if (_selectedTab != null)
                    {
                        _selectedTab.IsSelected = true;
                    }

                    Invalidate();

                    OnSelectedTabChanged(EventArgs.Empty);
                }
            }
        }

        protected override void OnWidgetAdded(WidgetEventArgs e)
        {
            // A new child takes the bar height minus the 1-pixel baseline row; ArrangeChildren
            // then sets the same height again.
            if (Height > 0)
                e.Widget.Height = Height - 1;

            e.Widget.SizeChanged += OnChildWidgetSizeChanged;
            e.Widget.Click += OnChildWidgetClick;

            if (SelectedTab == null)
            {
                // A child that is not a TabHeaderWidget yields null here, so it never becomes the
                // selection.
                SelectedTab = e.Widget as TabHeaderWidget;
            }

            base.OnWidgetAdded(e);

            ArrangeChildren();
        }

        protected override void OnWidgetRemoved(WidgetEventArgs e)
        {
            if (SelectedTab == e.Widget)
            {
                SelectedTab = null;
            }

            e.Widget.SizeChanged -= OnChildWidgetSizeChanged;
            e.Widget.Click -= OnChildWidgetClick;

            base.OnWidgetRemoved(e);

            ArrangeChildren();
        }

        private void OnChildWidgetClick(object sender, EventArgs e)
        {
            // Because of the same cast, clicking a child that is not a header clears the
            // selection.
            SelectedTab = sender as TabHeaderWidget;
        }

        private void OnChildWidgetSizeChanged(object sender, EventArgs e)
        {
            ArrangeChildren();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            ArrangeChildren();

            base.OnSizeChanged(e);
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            var bounds = new Rectangle(location, Size);

            if (context is GdiPlusRenderContext gdiContext)
            {
                using (var pen = new Pen(Color.FromArgb(163, 164, 166)))
                {
                    if (HasChildren)
                    {
                        var rectangle = bounds;

                        // The background leaves out one row for the baseline: the bottom row when
                        // the tabs are on top, the top row otherwise.
                        rectangle.Height -= 1;

                        if (!IsOnTop)
                            rectangle.Y += 1;

                        rectangle.Intersect(clipRectangle);

                        if (rectangle.Width > 0 && rectangle.Height > 0)
                        {
                            gdiContext.Graphics.FillRectangle(SystemBrushes.Window, rectangle);
                        }

                        for (var i = 0; i < Children.Count; i++)
                        {
                            var child = Children[i];
                            // Separator lines fill the 1-pixel gaps ArrangeChildren leaves, one
                            // just left and one just right of each child.
                            var x1 = location.X + child.Left - 1;
                            var x2 = location.X + child.Left + child.Width;

                            gdiContext.Graphics.DrawLine(pen, x1, location.Y, x1, location.Y + Height - 1);
                            gdiContext.Graphics.DrawLine(pen, x2, location.Y, x2, location.Y + Height - 1);
                        }
                    }
                    else
                    {
                        var rectangle = bounds;

                        rectangle.Height -= 1;

                        if (!IsOnTop)
                            rectangle.Y += 1;

                        rectangle.Intersect(clipRectangle);

                        if (rectangle.Width > 0 && rectangle.Height > 0)
                        {
                            gdiContext.Graphics.FillRectangle(SystemBrushes.Window, rectangle);
                        }
                    }

                    var y = IsOnTop ? location.Y + Height - 1 : location.Y;

                    if (SelectedTab != null)
                    {
                        // The baseline is broken under the selected tab: grey on both sides of it,
                        // white from its left edge to its right edge.
                        gdiContext.Graphics.DrawLine(pen, location.X, y, location.X + SelectedTab.Left - 1, y);
                        gdiContext.Graphics.DrawLine(pen, location.X + SelectedTab.Left + SelectedTab.Width, y, location.X + Width - 1, y);
                        
                        using var brighterPen = new Pen(Color.FromArgb(255, 255, 255));

                        gdiContext.Graphics.DrawLine(brighterPen, location.X + SelectedTab.Left, y, location.X + SelectedTab.Left + SelectedTab.Width - 1, y);
                    }
                    else
                    {
                        gdiContext.Graphics.DrawLine(pen, location.X, y, location.X + Width - 1, y);
                    }
                }
            }
        }

        private void ArrangeChildren()
        {
            if (HasChildren)
            {
                int offsetX;
                // Children are placed clear of the baseline row: at Y 0 when the baseline is at
                // the bottom, at Y 1 when it is at the top, and always Height - 1 tall.
                int offsetY = IsOnTop ? 0 : 1;

                switch (TabAlignment)
                {
                    case LeftRightAlignment.Left :
                        // Left alignment starts after a 1-pixel gap and advances by each width
                        // plus 1; widths 40 and 50 give X = 1 and 42.
                        offsetX = 1;

                        for (var i = 0; i < Children.Count; i++)
                        {
                            var child = Children[i];

                            child.Bounds = new Rectangle(offsetX, offsetY, child.Width, Height - 1);

                            offsetX += child.Width + 1;
                        }

                        break;

                    case LeftRightAlignment.Right :
                        // Right alignment walks the children backwards from the right edge. In a
                        // 200-pixel bar, widths 40 and 50 give X = 108 and 149, keeping the child
                        // order from left to right.
                        offsetX = Width;

                        for (var i = Children.Count - 1; i >= 0; i--)
                        {
                            var child = Children[i];

                            offsetX -= child.Width + 1;

                            child.Bounds = new Rectangle(offsetX, offsetY, child.Width, Height - 1);
                        }

                        break;
                }
            }
        }
    }
}

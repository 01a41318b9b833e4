/*
 * A panel widget that places its visible children left to right in rows, or top to bottom in
 * columns, and starts a new row or column when the next child would not fit. ArrangeChildren
 * reruns when the orientation or the panel size changes, when a child is added or removed, and
 * when a child's size, visibility or layout changes. Handlers hooked on add and unhooked on remove
 * trigger those child-driven runs. Only child locations are set; child sizes and the panel's own
 * size stay as they are. OnRender fills the clip rectangle with BackColor unless it is fully
 * transparent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.GdiPlus;

namespace Dalledor.Widgets
{
    public class WrapPanel : Widget
    {
        private Orientation _orientation;
        private Color _backColor;
        /// <summary>
        /// Starts horizontal with a transparent background, so by default nothing is drawn behind
        /// the children.
        /// </summary>
        public WrapPanel() : base(WidgetFlags.None)
        {
            _orientation = Orientation.Horizontal;
            _backColor = Color.Transparent;
        }
        [DefaultValue(Orientation.Horizontal)]
        public Orientation Orientation
        {
            get => _orientation;
            set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                    // Children are repositioned before OrientationChanged is raised, so handlers
                    // see the new arrangement.
                    ArrangeChildren();
                    OnOrientationChanged(EventArgs.Empty);
                }
            }
        }
        [DefaultValue("Transparent")]
        public Color BackColor
        {
            get => _backColor;
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    Invalidate();
                }
            }
        }
        public event EventHandler OrientationChanged
        {
            add => Events.AddHandler(OrientationChangedEvent, value);
            remove => Events.RemoveHandler(OrientationChangedEvent, value);
        }
        protected virtual void OnOrientationChanged(EventArgs e)
        {
            Events.Raise(this, OrientationChangedEvent, e);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            // Rearranges before base raises SizeChanged.
            ArrangeChildren();
            base.OnSizeChanged(e);
        }
        protected override void OnWidgetAdded(WidgetEventArgs e)
        {
            var widget = e.Widget;

            // These handlers are removed in OnWidgetRemoved, so a detached child no longer
            // triggers arrangement.
            widget.SizeChanged += OnChildWidgetSizeChanged;
            widget.IsVisibleChanged += OnChildWidgetIsVisibleChanged;
            widget.LayoutChanged += OnChildWidgetLayoutChanged;

            ArrangeChildren();

            base.OnWidgetAdded(e);
        }
        protected override void OnWidgetRemoved(WidgetEventArgs e)
        {
            var widget = e.Widget;

            widget.SizeChanged -= OnChildWidgetSizeChanged;
            widget.IsVisibleChanged -= OnChildWidgetIsVisibleChanged;
            widget.LayoutChanged -= OnChildWidgetLayoutChanged;

            ArrangeChildren();
            
            base.OnWidgetRemoved(e);
        }
        private void OnChildWidgetSizeChanged(object sender, EventArgs e)
        {
            ArrangeChildren();
        }
        private void OnChildWidgetIsVisibleChanged(object sender, EventArgs e)
        {
            ArrangeChildren();
        }
        private void OnChildWidgetLayoutChanged(object sender, EventArgs e)
        {
            ArrangeChildren();
        }
        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            Color backColor = BackColor;

            // Alpha zero means fully transparent, so nothing is drawn.
            if (backColor.A == 0)
            {
                return;
            }
            
            if (context is GdiPlusRenderContext gdiPlus)
            {
                // Fully opaque colours go through GdiFill. Partly transparent ones are filled with
                // a temporary SolidBrush that is disposed right after.
                if (BackColor.A == 255)
                {
                    gdiPlus.Graphics.GdiFill(BackColor, clipRectangle);
                }
                else
                {
                    using (var brush = new SolidBrush(BackColor))
                    {
                        gdiPlus.Graphics.FillRectangle(brush, clipRectangle);
                    }
                }
            }
            else if (context is OpenGLRenderContext openGL)
            {
                // Under OpenGL the same clip rectangle is filled with the colour as it is.
                OpenGL.Shapes.FillRectangle(clipRectangle, BackColor);
            }
        }
        /// <summary>
        /// Each child's slot is its size plus its margins, while its location is offset by the left
        /// and top margins only. Invisible children are skipped and take no space.
        /// </summary>
        private void ArrangeChildren()
        {
            if (HasChildren)
            {
                var actualWidth = 0;
                var actualHeight = 0;
                var actualRowHeight = 0;
                var actualColumnWidth = 0;
                var orientation = _orientation;
                for (var i = 0; i < Children.Count; i++)
                {
                    var widget = Children[i];
                    if (!widget.IsVisible)
                    {
                        continue;
                    }

                    // A child with no Layout counts as having zero margins.
                    var marginHorzSum = 0;
                    var marginVertSum = 0;
                    var marginLeft = 0;
                    var marginTop = 0;

                    if (widget.Layout != null)
                    {
                        marginHorzSum += widget.Layout.Margin.Horizontal;
                        marginVertSum += widget.Layout.Margin.Vertical;
                        marginLeft = widget.Layout.Margin.Left;
                        marginTop = widget.Layout.Margin.Top;
                    }

                    var width = widget.Width + marginHorzSum;
                    var height = marginVertSum + widget.Height;

                    switch (orientation)
                    {
                        case Orientation.Horizontal:
                            // Strict less-than: a child that would end exactly at the panel edge
                            // also wraps. Example: with width 100, children 40, 40 and 40 wide
                            // land at X 0 and 40, then the third (80 + 40 = 120) starts a new row
                            // at X 0.
                            if (actualWidth + width < Size.Width)
                            {
                                widget.Location = new Point(actualWidth + marginLeft, actualHeight + marginTop);
                                actualWidth += width;
                                if (actualRowHeight < height)
                                {
                                    actualRowHeight = height;
                                }
                            }
                            else
                            {
                                // Moves down by the tallest slot of the row just finished and
                                // restarts at the left. When the first child is already too wide,
                                // that row height is zero, so the child still lands on the top
                                // row.
                                actualHeight += actualRowHeight;
                                actualWidth = 0;
                                actualRowHeight = 0;

                                widget.Location = new Point(actualWidth + marginLeft, actualHeight + marginTop);
                                actualWidth += width;
                                if (actualRowHeight < height)
                                {
                                    actualRowHeight = height;
                                }
                            }
                            break;
                        case Orientation.Vertical:
                            // Columns use the same strict test on height. When a child overflows,
                            // the next column starts to the right of the widest slot in the
                            // previous column.
                            if (actualHeight + height < Size.Height)
                            {
                                widget.Location = new Point(actualWidth + marginLeft, actualHeight + marginTop);
                                actualHeight += height;
                                if (actualColumnWidth < width)
                                {
                                    actualColumnWidth = width;
                                }
                            }
                            else
                            {
                                actualWidth += actualColumnWidth;
                                actualHeight = 0;
                                actualColumnWidth = 0;

                                widget.Location = new Point(actualWidth + marginLeft, actualHeight + marginTop);
                                actualHeight += height;
                                if (actualColumnWidth < width)
                                {
                                    actualColumnWidth = width;
                                }
                            }
                            break;
                    }
                }
            }
        }
        private static readonly object OrientationChangedEvent = new object();
    }
}

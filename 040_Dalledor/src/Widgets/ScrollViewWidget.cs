/*
 * Hosts one content widget inside a fill-docked inner window, next to a right-docked vertical bar
 * and a bottom-docked horizontal bar, and scrolls it by moving the content to negative offsets. A
 * change to either bar's value writes the content's Top or Left. UpdateLayout runs after
 * construction, on a content swap, when the view or the content is resized, and when a visibility
 * mode changes. It decides which bars show, sets margins so the bars and the window do not
 * overlap, and sets each bar's range, page size and enabled state. The inner window turns mouse
 * wheel input into vertical bar values, which reach the content through the same ValueChanged
 * path.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Представляет виджет с прокручиваемой областью.
    /// </summary>
    public class ScrollViewWidget : Widget
    {
        /// <summary>
        /// Inner fill-docked child that parents the content; its Height and Width are the viewport
        /// sizes UpdateLayout compares with the content size.
        /// </summary>
        private readonly ScrollWindowWidget _scrollWindow;

        /// <summary>
        /// Modes read by ShouldShowScrollbar; changing either through its property reruns
        /// UpdateLayout.
        /// </summary>
        private ScrollBarVisibility _verticalScrollbarVisibility;
        private ScrollBarVisibility _horizontalScrollbarVisibility;

        /// <summary>
        /// While set, the content is a child of _scrollWindow with its SizeChanged hooked, and its
        /// Location holds the negated scroll offsets.
        /// </summary>
        private Widget _content;
        private Color _backColor;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ScrollViewWidget"/>.
        /// </summary>
        public ScrollViewWidget() : base(WidgetFlags.None)
        {
            _backColor = SystemColors.Window;

            // Both bars start hidden; UpdateLayout decides their visibility at the end of the
            // constructor.
            VerticalScrollbar = new ScrollBarWidget(Orientation.Vertical)
                                {
                                    Layout = new WidgetLayout { Dock = DockStyle.Right },
                                    IsVisible = false
                                };
            HorizontalScrollBar = new ScrollBarWidget(Orientation.Horizontal)
                                  {
                                      Layout = new WidgetLayout { Dock = DockStyle.Bottom },
                                      IsVisible = false
                                  };
            // The window is given only the vertical bar, so wheel input scrolls vertically.
            _scrollWindow = new ScrollWindowWidget(VerticalScrollbar)
                            {
                                Layout = new WidgetLayout { Dock = DockStyle.Fill }
                            };

            // Bar values map to negated content offsets: a vertical value of 40 puts the content's
            // Top at -40, showing it from 40 pixels down.
            VerticalScrollbar.ValueChanged += OnVerticalScrollBarValueChanged;
            HorizontalScrollBar.ValueChanged += OnHorizontalScrollBarValueChanged;

            Children.Add(_scrollWindow);
            Children.Add(VerticalScrollbar);
            Children.Add(HorizontalScrollBar);

            // Sets up the bars for the initial state, with no content yet.
            UpdateLayout();
        }

        private void OnVerticalScrollBarValueChanged(object sender, EventArgs e)
        {
            // Without content there is nothing to move, and the bar value is ignored.
            if (Content != null) {
                Content.Top = -VerticalScrollbar.Value;
            }
        }

        private void OnHorizontalScrollBarValueChanged(object sender, EventArgs e)
        {
            if (Content != null) {
                Content.Left = -HorizontalScrollBar.Value;
            }
        }

        /// <summary>
        /// Возвращает или задает виджет с контентом.
        /// </summary>
        public Widget Content
        {
            get { return _content; }
            set {
                if (_content != value) {
                    // The outgoing content is unhooked and put back at the origin so it keeps no
                    // scroll offset.
                    if (_content != null) {
                        _content.SizeChanged -= OnContentSizeChanged;
                        _scrollWindow.Children.Remove(_content);
                        _content.Location = Point.Empty;
                    }

                    _content = value;

                    if (_content != null) {
                        // New content starts at the top-left corner, and both bars are reset to
                        // match; any ValueChanged this raises only writes offsets of 0, since
                        // _content is already the new widget.
                        _content.Location = Point.Empty;
                        VerticalScrollbar.Value = 0;
                        HorizontalScrollBar.Value = 0;
                        _scrollWindow.Children.Add(_content);
                        _content.SizeChanged += OnContentSizeChanged;
                    }

                    // Also runs when Content becomes null, which disables both bars and hides them
                    // unless their mode is Always.
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Возвращает или задает цвет фона виджета.
        /// </summary>
        public Color BackColor
        {
            get { return _backColor; }
            set {
                if (_backColor != value) {
                    _backColor = value;
                    // OnRender paints with this colour, so a repaint is requested.
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// A change in content size changes whether bars are needed and how far they scroll.
        /// </summary>
        private void OnContentSizeChanged(object sender, EventArgs e) => UpdateLayout();

        /// <inheritdoc />
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// Возвращает или задает видимость вертикальной полосы прокрутки.
        /// </summary>
        public ScrollBarVisibility VerticalScrollbarVisibility
        {
            get { return _verticalScrollbarVisibility; }
            set {
                if (_verticalScrollbarVisibility != value) {
                    _verticalScrollbarVisibility = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Возвращает или задает видимость горизонтальной полосы прокрутки.
        /// </summary>
        public ScrollBarVisibility HorizontalScrollbarVisibility
        {
            get { return _horizontalScrollbarVisibility; }
            set {
                if (_horizontalScrollbarVisibility != value) {
                    _horizontalScrollbarVisibility = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Возвращает виджет полосы прокрутки по вертикали.
        /// </summary>
        public ScrollBarWidget VerticalScrollbar { get; }

        /// <summary>
        /// Возвращает виджет полосы прокрутки по горизонтали.
        /// </summary>
        public ScrollBarWidget HorizontalScrollBar { get; }

        /// <inheritdoc />
        protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            // Fills only the part of the widget's bounds inside the clip rectangle; an empty
            // intersection paints nothing.
            var renderBounds = Rectangle.Intersect(new Rectangle(location, Size), clipRectangle);

            if (renderBounds.Width > 0 && renderBounds.Height > 0) {
                using (var backgroundBrush = new SolidBrush(BackColor)) {
                    graphics.FillRectangle(backgroundBrush, renderBounds);
                }
            }
        }

        /// <summary>
        /// Maps a bar orientation to its configured mode; any other orientation counts as Never.
        /// </summary>
        private ScrollBarVisibility GetScrollBarVisibility(Orientation scrollBarOrientation)
        {
            switch (scrollBarOrientation) {
            case Orientation.Horizontal:
                return HorizontalScrollbarVisibility;
            case Orientation.Vertical:
                return VerticalScrollbarVisibility;
            }

            return ScrollBarVisibility.Never;
        }

        /// <summary>
        /// Always and Never decide outright; otherwise a bar shows only when content exists and
        /// overflows availableSize on that axis, e.g. content 500 high in 300 of height shows the
        /// vertical bar.
        /// </summary>
        private bool ShouldShowScrollbar(Orientation scrollBarOrientation, Size availableSize)
        {
            switch (GetScrollBarVisibility(scrollBarOrientation)) {
            case ScrollBarVisibility.Always:
                return true;
            case ScrollBarVisibility.Never:
                return false;
            }

            if (Content == null) {
                return false;
            }

            switch (scrollBarOrientation) {
            case Orientation.Horizontal:
                return availableSize.Width < Content.Width;
            case Orientation.Vertical:
                return availableSize.Height < Content.Height;
            }

            return false;
        }

        /// <summary>
        /// Bar visibility is decided in two passes because each bar takes space from the other
        /// axis. The method then sets margins and clamps offsets and bar ranges.
        /// </summary>
        private void UpdateLayout()
        {
            // Первоначальный размер виджета.
            var widgetSize = Size;
            // Первоначальная видимость полос прокрутки.
            bool showVerticalScrollbar = ShouldShowScrollbar(Orientation.Vertical, widgetSize);
            bool showHorizontalScrollbar = ShouldShowScrollbar(Orientation.Horizontal, widgetSize);

            // Высчитываем площадь контента, отнимая от размера виджета размеры полос прокрутки.
            var contentArea = widgetSize;
            if (showVerticalScrollbar) {
                contentArea.Width -= VerticalScrollbar.Width;
            }

            if (showHorizontalScrollbar) {
                contentArea.Height -= HorizontalScrollBar.Height;
            }

            // Если высчитанная нами площадь отличается от первоначальной, нужно заново определить
            // видимость полос прокрутки, основываясь на новой площади контента.
            if (contentArea != widgetSize) {
                // Example: widget 200x200, content 190x300, bars 20 thick. The first pass shows
                // only the vertical bar, leaving 180 wide. The second pass sees 180 < 190 and adds
                // the horizontal bar. Only this one re-check is done.
                widgetSize = contentArea;
                showVerticalScrollbar = ShouldShowScrollbar(Orientation.Vertical, widgetSize);
                showHorizontalScrollbar = ShouldShowScrollbar(Orientation.Horizontal, widgetSize);
            }

            // Обновляем размер виджета с учетом полос прокрутки.
            widgetSize = Size;
            if (showVerticalScrollbar) {
                widgetSize.Width -= VerticalScrollbar.Width;
            }

            if (showHorizontalScrollbar) {
                widgetSize.Height -= HorizontalScrollBar.Height;
            }

            VerticalScrollbar.IsVisible = showVerticalScrollbar;
            HorizontalScrollBar.IsVisible = showHorizontalScrollbar;

            // The window's right and bottom margins reserve the strips taken by visible bars.
            _scrollWindow.Layout.Margin = new Padding(0,
                                                      0,
                                                      showVerticalScrollbar ? VerticalScrollbar.Width : 0,
                                                      showHorizontalScrollbar ? HorizontalScrollBar.Height : 0);

            // When both bars show, each one's margin keeps it out of the corner square where they
            // would meet.
            if (showVerticalScrollbar) {
                VerticalScrollbar.Layout.Margin = new Padding(0,
                                                              0,
                                                              0,
                                                              showHorizontalScrollbar ? HorizontalScrollBar.Height : 0);
            }

            if (showHorizontalScrollbar) {
                HorizontalScrollBar.Layout.Margin = new Padding(0,
                                                                0,
                                                                showVerticalScrollbar ? VerticalScrollbar.Width : 0,
                                                                0);
            }

            // Missing content counts as size zero, so both excess values come out zero or
            // negative.
            var contentSize = Content?.Size ?? Size.Empty;

            // Excess is how far the content can scroll: content 500 high in a 300-high window
            // gives 200, which becomes the bar's Maximum, with Top ranging from 0 to -200.
            int excessVerticalValue = contentSize.Height - _scrollWindow.Height;
            if (excessVerticalValue > 0) {
                // After the viewport grows or the content shrinks, an offset past the new end is
                // pulled back, e.g. Top -250 becomes -200. With null Content the lifted comparison
                // is false.
                if (Content?.Top < -excessVerticalValue) {
                    Content.Top = -excessVerticalValue;
                }

                // One page step is one viewport height, kept at 1 or more when the window has no
                // height.
                VerticalScrollbar.LargeChange = _scrollWindow.Height > 0 ? _scrollWindow.Height : 1;
                VerticalScrollbar.Maximum = excessVerticalValue;

                if (Content != null) {
                    // The bar is synced from the clamped offset, not the other way round.
                    VerticalScrollbar.Value = -Content.Top;
                }

                VerticalScrollbar.IsEnabled = true;
            }
            else {
                // Content that fits is pinned to the top, and the bar is zeroed and disabled.
                if (Content != null) {
                    Content.Top = 0;
                }

                VerticalScrollbar.Maximum = 0;
                VerticalScrollbar.IsEnabled = false;
            }

            // Same steps on the horizontal axis with Left, Width and the horizontal bar.
            int excessHorizontalValue = contentSize.Width - _scrollWindow.Width;
            if (excessHorizontalValue > 0) {
                if (Content?.Left < -excessHorizontalValue) {
                    Content.Left = -excessHorizontalValue;
                }

                HorizontalScrollBar.LargeChange = _scrollWindow.Width > 0 ? _scrollWindow.Width : 1;
                HorizontalScrollBar.Maximum = excessHorizontalValue;

                if (Content != null) {
                    HorizontalScrollBar.Value = -Content.Left;
                }

                HorizontalScrollBar.IsEnabled = true;
            }
            else {
                if (Content != null) {
                    Content.Left = 0;
                }

                HorizontalScrollBar.Maximum = 0;
                HorizontalScrollBar.IsEnabled = false;
            }
        }

        /// <summary>
        /// Viewport that parents the content and turns mouse wheel input into vertical scrolling of
        /// the view.
        /// </summary>
        private sealed class ScrollWindowWidget : Widget
        {
            public ScrollWindowWidget(ScrollBarWidget verticalScrollBar) : base(WidgetFlags.None)
            {
                Verify.Argument.IsNotNull(verticalScrollBar, nameof(verticalScrollBar));
                VerticalScrollBar = verticalScrollBar;

                HandlesMouseWheelEvents = true;
            }

            private ScrollBarWidget VerticalScrollBar { get; }

            protected override void OnMouseWheel(WidgetMouseEventArgs e)
            {
                int wheelScrollDelta = SystemInformation.MouseWheelScrollDelta;

                int delta = e.Delta;
                // A negative system scroll delta makes each event move one page against the
                // wheel's sign: a positive delta lowers the value by LargeChange.
                if (wheelScrollDelta < 0) {
                    delta = VerticalScrollBar.LargeChange * -Math.Sign(delta);
                }
                else {
                    // A zero system value falls back to the event's own magnitude, so each event
                    // counts as one notch.
                    if (wheelScrollDelta == 0) {
                        wheelScrollDelta = Math.Abs(delta);
                    }

                    // Notches are counted with integer division, negated so a positive delta
                    // lowers the value, then scaled by SmallChange. With delta 240, a system delta
                    // of 120 and SmallChange 10: 240 / -120 = -2, times 10 gives -20. A partial
                    // notch such as 60 becomes 0.
                    delta /= -wheelScrollDelta;
                    delta *= VerticalScrollBar.SmallChange;
                }

                int newValue = VerticalScrollBar.Value + delta;

                // Clamps to Minimum..Maximum; the bar's ValueChanged then moves the content.
                if (newValue < VerticalScrollBar.Minimum) {
                    newValue = VerticalScrollBar.Minimum;
                }
                else if (newValue > VerticalScrollBar.Maximum) {
                    newValue = VerticalScrollBar.Maximum;
                }

                VerticalScrollBar.Value = newValue;
                base.OnMouseWheel(e);
            }
        }
    }
}

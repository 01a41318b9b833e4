/*
 * Supplies scroll bars built from widgets for code written against IScrollBar. Each scroll bar is
 * a WidgetHostControl whose root is a ScrollBarWidget docked to fill it. The adapter forwards
 * value and range members to the widget, and sends bounds, parent, enabled, visible and disposal
 * to the host control. The widget's ValueChanged is raised again with the adapter as sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Controls;
using Dalledor.Widgets.Styles;

namespace Dalledor.Widgets
{
    public class WidgetScrollBarProvider : ScrollBarProvider
    {
        public WidgetScrollBarProvider(IScrollBarStyle style)
        {
            Verify.Argument.IsNotNull(style, nameof(style));
            Style = style;
        }
        private IScrollBarStyle Style { get; }
        /// <summary>
        /// Horizontal and vertical each get a new adapter that shares the provider's style; any
        /// other Orientation value throws ArgumentException.
        /// </summary>
        public override IScrollBar CreateScrollBar(Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.Horizontal:
                case Orientation.Vertical:
                    return new WidgetScrollBarAdapter(orientation, Style);
                default:
                    throw new ArgumentException(string.Format("Invalid orientation value: {0}", orientation),
                                                nameof(orientation));
            }
        }
        /// <summary>
        /// Adapter that owns one host control and one scroll bar widget for its whole lifetime.
        /// </summary>
        private class WidgetScrollBarAdapter : IScrollBar
        {
            private readonly WidgetHostControl _control;
            private readonly ScrollBarWidget _widget;
            public WidgetScrollBarAdapter(Orientation orientation, IScrollBarStyle style)
            {
                // Fill docking lets the scroll bar widget follow the host control's size through
                // its layout.
                _control = new WidgetHostControl
                {
                    Widget = _widget = new ScrollBarWidget(orientation)
                    {
                        Style = style,
                        Layout = new WidgetLayout
                        {
                            Dock = DockStyle.Fill
                        }
                    }
                };

                _widget.ValueChanged += OnWidgetValueChanged;
            }
            private void OnWidgetValueChanged(object sender, EventArgs e)
            {
                OnValueChanged(e);
            }
            /// <summary>
            /// Subscribers see the adapter, not the widget, as sender.
            /// </summary>
            public event EventHandler ValueChanged;
            private void OnValueChanged(EventArgs e)
            {
                ValueChanged?.Invoke(this, e);
            }
            public Control Control => _control;
            public Control Parent
            {
                get { return _control.Parent; }
                set { _control.Parent = value; }
            }
            public Rectangle Bounds
            {
                get { return _control.Bounds; }
                set { _control.Bounds = value; }
            }
            public Orientation Orientation => _widget.Orientation;
            public int Value
            {
                get { return _widget.Value; }
                set { _widget.Value = value; }
            }
            public int MinValue
            {
                get { return _widget.Minimum; }
                set { _widget.Minimum = value; }
            }
            public int MaxValue
            {
                get { return _widget.Maximum; }
                set { _widget.Maximum = value; }
            }
            public int SmallChange
            {
                get { return _widget.SmallChange; }
                set { _widget.SmallChange = value; }
            }
            public int LargeChange
            {
                get { return _widget.LargeChange; }
                set { _widget.LargeChange = value; }
            }
            public bool IsEnabled
            {
                get { return _control.Enabled; }
                // Goes through the control. The Enabled change reaches the widget because
                // WidgetHostControl's PropagateEnabledState defaults to true.
                set { _control.Enabled = value; }
            }
            public bool IsVisible
            {
                get { return _control.Visible; }
                set { _control.Visible = value; }
            }
            public void Dispose()
            {
                _control.Dispose();
            }
        }
    }
}

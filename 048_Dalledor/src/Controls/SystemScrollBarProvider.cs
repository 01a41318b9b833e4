/*
 * Supplies IScrollBar instances backed by the standard WinForms HScrollBar or VScrollBar, chosen
 * by orientation. Each adapter owns one such control, re-raises its ValueChanged event as its own,
 * and maps the interface's properties onto the control's. MaxValue is translated so it names the
 * highest value the user can actually scroll to, not the control's raw Maximum.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Controls
{
    internal sealed class SystemScrollBarProvider : ScrollBarProvider
    {
        public override IScrollBar CreateScrollBar(Orientation orientation)
        {
            switch (orientation)
            {
                case Orientation.Horizontal:
                    return new ScrollBarAdapter<HScrollBar>(orientation);
                case Orientation.Vertical:
                    return new ScrollBarAdapter<VScrollBar>(orientation);
                default:
                    // Any value outside the two enum members, such as an integer cast to
                    // Orientation, is rejected here.
                    throw new ArgumentException($"Invalid orientation value: {orientation}", nameof(orientation));
            }
        }

        private sealed class ScrollBarAdapter<T> : IScrollBar
            where T : ScrollBar, new()
        {
            public event EventHandler ValueChanged;

            private void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);

            public ScrollBarAdapter(Orientation orientation)
            {
                ScrollBar = new T();
                ScrollBar.ValueChanged += OnScrollBarValueChanged;
                Orientation = orientation;
            }

            /// <summary>
            /// Re-raised with the adapter as sender, so listeners receive the IScrollBar rather
            /// than the inner control.
            /// </summary>
            private void OnScrollBarValueChanged(object sender, EventArgs e) => OnValueChanged(e);

            private T ScrollBar { get; }

            Control IScrollBar.Control => ScrollBar;

            public Orientation Orientation { get; }
            public Control Parent { get => ScrollBar.Parent; set => ScrollBar.Parent = value; }
            public Rectangle Bounds { get => ScrollBar.Bounds; set => ScrollBar.Bounds = value; }
            public int Value { get => ScrollBar.Value; set => ScrollBar.Value = value; }
            public int MinValue { get => ScrollBar.Minimum; set => ScrollBar.Minimum = value; }
            /// <summary>
            /// A WinForms scroll bar only reaches Maximum - LargeChange + 1, so the getter reports
            /// that and the setter adds it back. With LargeChange 10 and MaxValue 90, Maximum is
            /// stored as 99. Changing LargeChange afterwards shifts the reported MaxValue.
            /// </summary>
            public int MaxValue { get => ScrollBar.Maximum - ScrollBar.LargeChange + 1; set => ScrollBar.Maximum = ScrollBar.LargeChange - 1 + value; }
            public int SmallChange { get => ScrollBar.SmallChange; set => ScrollBar.SmallChange = value; }
            public int LargeChange { get => ScrollBar.LargeChange; set {
                    // Raises Maximum first when the new page size would not fit below it. With
                    // Maximum 5 and LargeChange 8, Maximum becomes 9 before the assignment.
                    if (ScrollBar.Maximum <= value)
                    {
                        ScrollBar.Maximum = value + 1;
                    }

                    ScrollBar.LargeChange = value;
                } }
            public bool IsEnabled { get => ScrollBar.Enabled; set => ScrollBar.Enabled = value; }
            public bool IsVisible { get => ScrollBar.Visible; set => ScrollBar.Visible = value; }

            public void Dispose()
            {
                // The adapter owns its control, so disposing the adapter disposes the control.
                ScrollBar.Dispose();
            }
        }
    }
}

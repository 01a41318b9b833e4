/*
 * Implements a thumb that can be dragged along one axis inside its parent and reports each
 * movement as a signed pixel delta. A left-button press records the pointer position and starts
 * tracking. Each later mouse move shifts Left or Top by the pointer's offset from that point,
 * clamped to the parent's extent minus the layout margins. Moved is raised only when the position
 * really changes. Tracking ends when mouse capture is lost, and layout changes re-clamp the
 * position without raising Moved.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets.Primitives
{
    public class ThumbMovedEventArgs : EventArgs
    {
        public ThumbMovedEventArgs(int delta)
        {
            Delta = delta;
        }

        /// <summary>
        /// Signed pixels moved along the thumb's axis, measured after clamping, so it can be
        /// smaller than the pointer's movement.
        /// </summary>
        public int Delta { get; }
    }

    public class ThumbWidget : Widget
    {
        /// <summary>
        /// Key object under which Moved handlers are stored in Events; it is static, so every
        /// instance uses the same key.
        /// </summary>
        private static readonly object MovedEvent = new object();

        /// <summary>
        /// Pointer position at the left-button press; every mouse move measures its delta from this
        /// point, and it is not updated while dragging.
        /// </summary>
        private Point _mouseDownLocation;

        public event EventHandler<ThumbMovedEventArgs> Moved
        {
            add { Events.AddHandler(MovedEvent, value); }
            remove { Events.RemoveHandler(MovedEvent, value); }
        }

        protected virtual void OnMoved(ThumbMovedEventArgs e)
        {
            Events.Raise(this, MovedEvent, e);
        }

        public ThumbWidget(Orientation orientation)
            : base(WidgetFlags.None)
        { 
            Orientation = orientation;
        }

        public Orientation Orientation { get; }
        public bool IsTracking { get; private set; }

        protected override void OnMouseDown(WidgetMouseEventArgs e)
        {
            // Only a plain left-button press starts tracking; a press that combines left with
            // another button fails the equality test.
            if (e.Buttons == MouseButtons.Left)
            {
                _mouseDownLocation = e.Location;
                IsTracking = true;
            }

            base.OnMouseDown(e);
        }

        internal protected override void OnLayoutChanged(EventArgs e)
        {
            // With no parent there is no extent to clamp against, and the base handler is skipped
            // too.
            if (Parent == null)
            {
                return;
            }

            switch (Orientation)
            {
                case Orientation.Horizontal:
                    int left = Left;
                    // Example: parent width 100, thumb width 20, margins left 2 and right 3 give
                    // maxLeft 77 and minLeft 2; the lower bound is tested last, so it wins when
                    // the parent is too narrow for both.
                    int maxLeft = Parent.Width - Width - (Layout == null ? 0 : Layout.Margin.Right);
                    int minLeft = (Layout == null ? 0 : Layout.Margin.Left);

                    if (left > maxLeft)
                    {
                        left = maxLeft;
                    }

                    if (left < minLeft)
                    {
                        left = minLeft;
                    }

                    // No Moved event is raised here, even when clamping shifts the thumb.
                    Left = left;
                    
                    break;

                case Orientation.Vertical:
                    int top = Top;
                    int maxTop = Parent.Height - Height - (Layout == null ? 0 : Layout.Margin.Bottom);
                    int minTop = (Layout == null ? 0 : Layout.Margin.Top);

                    if (top > maxTop)
                    {
                        top = maxTop;
                    }

                    if (top < minTop)
                    {
                        top = minTop;
                    }

                    Top = top;

                    break;
            }

            base.OnLayoutChanged(e);
        }

        protected override void OnMouseMove(WidgetMouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (IsTracking && Parent != null)
            {
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        int horzDelta = e.X - _mouseDownLocation.X;
                        int horzLeft = Left + horzDelta;

                        int maxLeft = Parent.Width - Width - (Layout == null ? 0 : Layout.Margin.Right);
                        int minLeft = (Layout == null ? 0 : Layout.Margin.Left);

                        if (horzLeft > maxLeft)
                        {
                            horzLeft = maxLeft;
                        }

                        if (horzLeft < minLeft)
                        {
                            horzLeft = minLeft;
                        }

                        // The delta is recomputed from the clamped position: with Left 70 and the
                        // pointer 15 pixels right of the press point, horzLeft 85 clamps to 77 and
                        // Moved reports 7.
                        horzDelta = horzLeft - Left;

                        // At a limit the clamped delta is zero, so neither the position nor an
                        // event changes.
                        if (horzDelta != 0)
                        {
                            Left = horzLeft;
                            OnMoved(new ThumbMovedEventArgs(horzDelta));
                        }

                        break;

                    case Orientation.Vertical:
                        // Same steps as the horizontal case, using Y, Top, Height and the top and
                        // bottom margins.
                        int vertDelta = e.Y - _mouseDownLocation.Y;
                        int vertTop = Top + vertDelta;

                        int maxTop = Parent.Height - Height - (Layout == null ? 0 : Layout.Margin.Bottom);
                        int minTop = (Layout == null ? 0 : Layout.Margin.Top);

                        if (vertTop > maxTop)
                        {
                            vertTop = maxTop;
                        }

                        if (vertTop < minTop)
                        {
                            vertTop = minTop;
                        }

                        vertDelta = vertTop - Top;

                        if (vertDelta != 0)
                        {
                            Top = vertTop;
                            OnMoved(new ThumbMovedEventArgs(vertDelta));
                        }

                        break;
                }
            }
        }

        protected override void OnIsMouseCapturedChanged(EventArgs e)
        {
            // The thumb renderer picks its pressed color from IsTracking, so Invalidate repaints
            // the thumb once tracking stops.
            if (!IsMouseCaptured)
            {
                IsTracking = false;
                Invalidate();
            }

            base.OnIsMouseCapturedChanged(e);
        }
    }
}

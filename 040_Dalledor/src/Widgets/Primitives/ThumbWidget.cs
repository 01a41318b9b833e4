using System;
using System.Windows.Forms;

namespace Dalledor.Widgets.Primitives
{
    /// <summary>
    /// Представляет событие, указывающее значение смещения ползунка ThumbWidget.
    /// </summary>
    public class ThumbMovedEventArgs : EventArgs
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ThumbMovedEventArgs"/> с заданным величиной смещения.
        /// </summary>
        /// <param name="delta">Смещения, произведённое ползунком <see cref="ThumbWidget"/>.</param>
        public ThumbMovedEventArgs(int delta)
        {
            Delta = delta;
        }

        /// <summary>
        /// Смещения, произведённое ползунком <see cref="ThumbWidget"/>.
        /// </summary>
        public int Delta { get; }
    }

    /// <summary>
    /// Представляет виджет, который перемещается по треку и указывает текущее смещениеи к другим элементам интерфейса.
    /// </summary>
    public class ThumbWidget : Widget
    {
        /// <summary>
        /// Only the identity of this object is used, as the key for Moved in the Events list.
        /// </summary>
        private static readonly object MovedEvent = new object();

        /// <summary>
        /// Возникает при смещении ползунка на определённое числе пикселей.
        /// </summary>
        public event EventHandler<ThumbMovedEventArgs> Moved
        {
            add { Events.AddHandler(MovedEvent, value); }
            remove { Events.RemoveHandler(MovedEvent, value); }
        }

        /// <summary>
        /// Вызывает событие <see cref="Moved"/>.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected virtual void OnMoved(ThumbMovedEventArgs e)
        {
            Events.Raise(this, MovedEvent, e);
        }

        /// <summary>
        /// This is the press point. Each drag move measures its offset from this point against the
        /// widget's current Left or Top, so the grabbed spot keeps following the pointer.
        /// </summary>
        private System.Drawing.Point _mouseDownLocation;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ThumbWidget"/>, присвоив указанную ориентацию.
        /// </summary>
        /// <param name="orientation">Ориентация ползунка.</param>
        public ThumbWidget(Orientation orientation)
            : base(WidgetFlags.None)
        {
            Orientation = orientation;
        }

        /// <summary>
        /// Возращает значение перечня <see cref="Orientation"/>, указывающее ориентацию ползунка <see cref="ThumbWidget"/>.
        /// </summary>
        public Orientation Orientation { get; }

        /// <summary>
        /// Возвращает значение, указывающее отслеживает ли ползунок <see cref="ThumbWidget"/> перемещения указателя.
        /// </summary>
        public bool IsTracking { get; private set; }

        /// <summary>
        /// Вызывает событие <see cref="Widget.MouseDown"/>.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected override void OnMouseDown(WidgetMouseEventArgs e)
        {
            // Tracking starts only when exactly the left button is reported. Because MouseButtons
            // is a flags value, a press with another button held does not start a drag.
            if (e.Buttons == MouseButtons.Left)
            {
                _mouseDownLocation = e.Location;
                // Nothing here clears this on mouse up. The drag ends only when mouse capture is
                // lost.
                IsTracking = true;
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Вызывает событие <see cref="Widget.LayoutChanged"/>.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected internal override void OnLayoutChanged(EventArgs e)
        {
            // After a layout change this puts the thumb back inside the track, for example when
            // the parent shrank. It raises no Moved event. An undefined orientation is left
            // unclamped.
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    {
                        int left = Left;
                        // The allowed range is [Margin.Left, Parent.Width - Width - Margin.Right],
                        // with zero margins when Layout is null. For a parent 100 wide, a thumb 20
                        // wide and margins of 17, that is 17..63.
                        int trackBarRight = Parent.Width - Width - (Layout == null ? 0 : Layout.Margin.Right);
                        int trackBarLeft = Layout == null ? 0 : Layout.Margin.Left;
                        // The upper bound is applied before the lower one. When the thumb is
                        // longer than the track the range is inverted, and the thumb pins to the
                        // leading margin.
                        if (left > trackBarRight)
                            left = trackBarRight;
                        if (left < trackBarLeft)
                            left = trackBarLeft;
                        Left = left;
                    }

                    break;

                case Orientation.Vertical:
                    {
                        int top = Top;
                        // This uses the same range and order as the horizontal case, with Top,
                        // Height and the top and bottom margins.
                        int trackBarBottom = Parent.Height - Height - (Layout == null ? 0 : Layout.Margin.Bottom);
                        int trackBarTop = Layout == null ? 0 : Layout.Margin.Top;
                        if (top > trackBarBottom)
                            top = trackBarBottom;
                        if (top < trackBarTop)
                            top = trackBarTop;
                        Top = top;
                    }

                    break;
            }

            base.OnLayoutChanged(e);
        }

        /// <summary>
        /// Вызывает событие <see cref="Widget.MouseMove"/>.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected override void OnMouseMove(WidgetMouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (IsTracking && Parent != null)
            {
                switch (Orientation)
                {
                    case Orientation.Horizontal:
                        {
                            // The raw pointer offset is clamped to the track and then recomputed
                            // as the distance actually moved. Moved therefore reports the real
                            // shift and is not raised when the thumb is pinned.
                            int offset = e.X - _mouseDownLocation.X;
                            int left = Left + offset;
                            int trackBarRight = Parent.Width - Width - (Layout == null ? 0 : Layout.Margin.Right);
                            int trackBarLeft = Layout == null ? 0 : Layout.Margin.Left;
                            if (left > trackBarRight)
                                left = trackBarRight;
                            if (left < trackBarLeft)
                                left = trackBarLeft;
                            // For a range of 17..63, Left 60 and a pointer offset of +10: left
                            // clamps to 63 and Delta = 3.
                            offset = left - Left;
                            if (offset != 0)
                            {
                                // The position is updated before Moved is raised, so handlers see
                                // the new Left.
                                Left = left;
                                OnMoved(new ThumbMovedEventArgs(offset));
                            }
                        }

                        break;

                    case Orientation.Vertical:
                        {
                            // This follows the horizontal case on the Y axis, with the same clamp
                            // order and the same reported offset.
                            int offset = e.Y - _mouseDownLocation.Y;
                            int top = Top + offset;
                            int trackBarBottom = Parent.Height - Height - (Layout == null ? 0 : Layout.Margin.Bottom);
                            int trackBarTop = Layout == null ? 0 : Layout.Margin.Top;
                            if (top > trackBarBottom)
                                top = trackBarBottom;
                            if (top < trackBarTop)
                                top = trackBarTop;
                            offset = top - Top;
                            if (offset != 0)
                            {
                                Top = top;
                                OnMoved(new ThumbMovedEventArgs(offset));
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Вызывает событие <see cref="Widget.IsMouseCapturedChanged"/>.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected override void OnIsMouseCapturedChanged(EventArgs e)
        {
            // Losing capture ends the drag. The explicit Invalidate is needed because IsTracking
            // changes the thumb color but is not among the renderer's invalidate flags.
            if (!IsMouseCaptured)
            {
                IsTracking = false;
                Invalidate();
            }

            base.OnIsMouseCapturedChanged(e);
        }
    }
}

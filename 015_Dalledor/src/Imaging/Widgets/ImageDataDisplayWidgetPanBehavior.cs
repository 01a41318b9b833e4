/*
 * Lets the user drag a zoomed image inside an ImageDataDisplayWidget by moving its
 * ImageRenderBounds. Pressing DragMouseButton starts a drag only when the widget shows a crop
 * smaller than the image. MouseMove stays subscribed only while dragging, and mouse up or detach
 * ends the drag. Each move converts the mouse offset from widget pixels to image pixels using the
 * last rendered target size. The crop saved at press time is then shifted the opposite way and
 * clamped inside the image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets
{
    /// <summary>
    /// Defines a <see cref="WidgetBehavior{TWidget}"/> which provides pan capabilities for
    /// <see cref="ImageDataDisplayWidget"/> objects.
    /// Instances of this class do not provide thread affinity and are not attached to a
    /// specific thread.
    /// </summary>
    public class ImageDataDisplayWidgetPanBehavior : WidgetBehavior<ImageDataDisplayWidget>
    {
        /// <summary>
        /// _original holds the crop at drag start, and _x and _y hold the mouse position at that
        /// moment.
        /// </summary>
        private Boolean _isDragging;
        private Rectangle _original;

        private Int32 _x;
        private Int32 _y;

        /// <inheritdoc/>
        protected override void Attach(ImageDataDisplayWidget widget)
        {
            widget.MouseDown += OnWidgetMouseDown;
            widget.MouseUp += OnWidgetMouseUp;
            base.Attach(widget);
        }
        /// <inheritdoc/>
        protected override void Detach(ImageDataDisplayWidget widget)
        {
            widget.MouseDown -= OnWidgetMouseDown;
            widget.MouseUp -= OnWidgetMouseUp;
            // Removed here as well, so detaching mid-drag leaves no handler behind; the IsDragging
            // setter may remove it again, which does no harm.
            widget.MouseMove -= OnWidgetMouseMove;
            IsDragging = false;
            base.Detach(widget);
        }

        /// <summary>
        /// Gets a value indicating whether the view is being dragged.
        /// </summary>
        public Boolean IsDragging
        {
            get { return _isDragging; }
            private set
            {
                if (_isDragging != value)
                {
                    _isDragging = value;
                    // With no attached widget, only the flag changes.
                    if (Widget != null)
                    {
                        if (value)
                        {
                            Widget.MouseMove += OnWidgetMouseMove;
                        }
                        else
                        {
                            Widget.MouseMove -= OnWidgetMouseMove;
                        }
                    }
                }
            }
        }

        private void OnWidgetMouseMove(Object sender, WidgetMouseEventArgs e)
        {
            if (!IsDragging ||
                Widget == null)
            {
                return;
            }
            Rectangle? imageRenderBounds = Widget.ImageRenderBounds;
            if (imageRenderBounds == null)
            {
                return;
            }
            // The crop size changed during the drag, for example through zooming, so the drag
            // restarts from the new crop and the current mouse position instead of jumping.
            if (imageRenderBounds.Value.Size != _original.Size)
            {
                _original = imageRenderBounds.Value;
                _x = e.X;
                _y = e.Y;
                return;
            }

            Int32 x = e.X - _x;
            Int32 y = e.Y - _y;

            Size imageSize = Widget.ImageSize;
            Rectangle imageRenderTargetBounds = Widget.ImageRenderTargetBounds;
            if (imageRenderTargetBounds.Width <= 0 ||
                imageRenderTargetBounds.Height <= 0)
            {
                return;
            }
            // Scaled by visible size over drawn size: a 200-pixel-wide crop drawn 400 pixels wide
            // turns a 50-pixel mouse move into 200*50/400 = 25 image pixels.
            x = imageRenderBounds.Value.Width * x / imageRenderTargetBounds.Width;
            y = imageRenderBounds.Value.Height * y / imageRenderTargetBounds.Height;

            // Each move starts from the crop saved at press time, so integer rounding does not
            // build up across moves; subtracting makes the image follow the mouse.
            Rectangle rectangle = _original;
            rectangle.X -= x;
            rectangle.Y -= y;

            // Right and bottom edges are clamped first and left and top last, so a crop larger
            // than the image ends at 0.
            if (rectangle.X + rectangle.Width > imageSize.Width)
            {
                rectangle.X = imageSize.Width - rectangle.Width;
            }
            if (rectangle.Y + rectangle.Height > imageSize.Height)
            {
                rectangle.Y = imageSize.Height - rectangle.Height;
            }

            if (rectangle.X < 0) { rectangle.X = 0; }
            if (rectangle.Y < 0) { rectangle.Y = 0; }

            Widget.ImageRenderBounds = rectangle;
        }
        private void OnWidgetMouseUp(Object sender, WidgetMouseEventArgs e)
        {
            IsDragging = false;
        }
        private void OnWidgetMouseDown(Object sender, WidgetMouseEventArgs e)
        {
            // Every bit of DragMouseButton must be among the pressed buttons.
            if ((e.Buttons & DragMouseButton) != DragMouseButton)
            {
                return;
            }
            if (IsDragging ||
                Widget == null)
            {
                return;
            }
            Size imageSize = Widget.ImageSize;
            // No crop becomes an empty rectangle, which fails the size check, so dragging never
            // starts while the whole image is shown.
            Rectangle imageRenderBounds = Widget.ImageRenderBounds.GetValueOrDefault();
            if (imageRenderBounds.Width <= 0 ||
                imageRenderBounds.Height <= 0)
            {
                return;
            }
            // A crop covering the image in both dimensions has nothing to pan.
            if (imageRenderBounds.Width >= imageSize.Width &&
                imageRenderBounds.Height >= imageSize.Height)
            {
                return;
            }
            _original = imageRenderBounds;
            _x = e.X;
            _y = e.Y;
            IsDragging = true;
        }

        /// <summary>
        /// Gets or sets the mouse button used to drag the view.
        /// The default value is <see cref="MouseButtons.Left"/>.
        /// </summary>
        public MouseButtons DragMouseButton { get; set; } = MouseButtons.Left;
    }
}

/*
 * Zooms an ImageDataDisplayWidget with the mouse wheel by setting its ImageRenderBounds. Scale
 * means image size over visible size, so 1 shows the whole image and MaxScale caps magnification.
 * The wheel and resize handlers derive the current scale from the last rendered source bounds and
 * pass a new scale to SetScale. SetScale sizes the crop with GetSize and places it so the point
 * under the cursor stays put. It then clamps the crop into the image, or stores null when no crop
 * is needed.
 */
using System.Drawing;
using Dalledor.Verify;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets
{
    /// <summary>
    /// Defines a <see cref="WidgetBehavior{TWidget}"/> which provides zoom capabilities for
    /// <see cref="ImageDataDisplayWidget"/> objects.
    /// Instances of this class do not provide thread affinity and are not attached to a
    /// specific thread.
    /// </summary>
    public class ImageDataDisplayWidgetZoomBehavior : WidgetBehavior<ImageDataDisplayWidget>
    {
        private float _maxScale = 10f;
        private float _step = 0.05f;

        /// <summary>
        /// Converts a scale to a crop size, rounding to nearest. A 1000x500 image at scale 2 gives
        /// 500x250. With KeepAspectRatio on a 400x400 widget, the width ratio 1.25 beats the height
        /// ratio 0.625, so the height becomes 400*1.25 = 500 and the crop is 500x500, matching the
        /// widget's shape.
        /// </summary>
        private static Size GetSize(ImageDataDisplayWidget widget, float scale)
        {
            Size imageSize = widget.ImageSize;
            int newWidth = (int)(imageSize.Width / scale + 0.5f);
            int newHeight = (int)(imageSize.Height / scale + 0.5f);

            // If either side would not shrink, the full image size is returned, and SetScale
            // treats that as no zoom.
            if (newWidth >= imageSize.Width || newHeight >= imageSize.Height)
            {
                return imageSize;
            }

            if (widget.KeepAspectRatio)
            {
                float vScaleFactor = (float)newWidth / widget.Width;
                float hScaleFactor = (float)newHeight / widget.Height;
                if (vScaleFactor > hScaleFactor)
                {
                    newHeight = (int)(widget.Height * vScaleFactor + 0.5);
                    if (newHeight > imageSize.Height) { newHeight = imageSize.Height; }
                }
                else
                {
                    newWidth = (int)(widget.Width * hScaleFactor + 0.5);
                    if (newWidth > imageSize.Width) { newWidth = imageSize.Width; }
                }
            }

            return new Size(newWidth, newHeight);
        }

        /// <summary>
        /// Shifts bounds back inside the image, with the left and top edges winning over right and
        /// bottom, and enforces a size of at least 1x1.
        /// </summary>
        private static void ValidateBounds(ref Rectangle bounds, Size imageSize)
        {
            if (bounds.X + bounds.Width > imageSize.Width)
            {
                bounds.X = imageSize.Width - bounds.Width;
            }
            if (bounds.Y + bounds.Height > imageSize.Height)
            {
                bounds.Y = imageSize.Height - bounds.Height;
            }

            if (bounds.X < 0) { bounds.X = 0; }
            if (bounds.Y < 0) { bounds.Y = 0; }

            if (bounds.Width < 1) { bounds.Width = 1; }
            if (bounds.Height < 1) { bounds.Height = 1; }
        }
        /// <summary>
        /// min is tested first, so it wins when max is below min.
        /// </summary>
        private static int Clamp(int value, int min, int max)
        {
            if (value <= min) { return min; }
            if (value >= max) { return max; }
            return value;
        }

        private void OnWidgetMouseWheel(object sender, WidgetMouseEventArgs e)
        {
            if (Widget == null) { return; }

            int delta = e.Delta;
            if (delta == 0) { return; }
            // A forward wheel turn (positive delta) becomes -1, which shrinks the visible fraction
            // and so zooms in.
            delta = -System.Math.Sign(delta);

            Size imageSize = Widget.ImageSize;
            if (imageSize.Width <= 0 || imageSize.Height <= 0) { return; }

            Rectangle renderBounds = Widget.ImageRenderSourceBounds;

            // Fraction of the image currently visible, taking the smaller axis: 320x480 shown of
            // 640x480 gives 0.5, one forward notch makes it 0.45, and SetScale then receives about
            // 2.22.
            float scale = System.Math.Min(
                (float)renderBounds.Width / imageSize.Width,
                (float)renderBounds.Height / imageSize.Height);
            scale += delta * Step;
            // Stepping to zero or below jumps to the smallest visible fraction, 1/MaxScale.
            if (scale <= 0) { scale = 1 / MaxScale; }

            SetScale(1 / scale, e.X, e.Y);
        }

        /// <summary>
        /// With aspect ratio kept, the crop's shape follows the widget's shape, so a resize
        /// recomputes the crop at the current scale, anchored at the widget center, but only while
        /// a crop is set.
        /// </summary>
        private void OnWidgetSizeChanged(object sender, System.EventArgs e)
        {
            ImageDataDisplayWidget widget = Widget;
            if (widget == null ||
                !widget.KeepAspectRatio ||
                widget.ImageRenderBounds == null)
            {
                return;
            }
            Size imageSize = Widget.ImageSize;
            if (imageSize.Width <= 0 || imageSize.Height <= 0) { return; }

            Rectangle renderBounds = Widget.ImageRenderSourceBounds;

            float scale = System.Math.Min(
                (float)renderBounds.Width / imageSize.Width,
                (float)renderBounds.Height / imageSize.Height);

            SetScale(1 / scale, Widget.Width / 2, Widget.Height / 2);
        }

        /// <summary>
        /// Sets the zoom scale.
        /// </summary>
        /// <param name="scale">The scale.</param>
        /// <param name="x">The x-coordinate of the zoom mouse position.</param>
        /// <param name="y">The y-coordinate of the zoom mouse position.</param>
        public void SetScale(float scale, int x, int y)
        {
            if (Widget == null) { return; }

            Rectangle renderBounds = Widget.ImageRenderSourceBounds;
            Size imageSize = Widget.ImageSize;
            if (scale > MaxScale) { scale = MaxScale; }

            // A scale at or below 1 means the whole image, shown by clearing ImageRenderBounds.
            if (scale <= 1)
            {
                Widget.ImageRenderBounds = null;
                return;
            }

            Size size = GetSize(Widget, scale);
            if (size == imageSize)
            {
                Widget.ImageRenderBounds = null;
                return;
            }

            Rectangle renderTargetBounds = Widget.ImageRenderTargetBounds;
            // The cursor is made relative to the drawn image and kept inside it, then expressed as
            // a fraction of that image's width and height.
            x = Clamp(x - renderTargetBounds.X, 0, renderTargetBounds.Width - 1);
            y = Clamp(y - renderTargetBounds.Y, 0, renderTargetBounds.Height - 1);

            float rx = (float)x / renderTargetBounds.Width;
            float ry = (float)y / renderTargetBounds.Height;

            // Resizes the crop around that fraction. Going from (0,0,1000,500) to 500x250 with the
            // cursor at 0.5 gives X = 0 - (int)(-500*0.5) = 250 and Y = 125, so the center stays
            // the center.
            Rectangle bounds = new Rectangle(
                renderBounds.X - (int)((size.Width - renderBounds.Width) * rx),
                renderBounds.Y - (int)((size.Height - renderBounds.Height) * ry),
                size.Width, size.Height);
            ValidateBounds(ref bounds, imageSize);
            // Clamping can leave the crop equal to the whole image, and that case is also stored
            // as null.
            if (bounds.Size == imageSize)
            {
                Widget.ImageRenderBounds = null;
                return;
            }

            Widget.ImageRenderBounds = bounds;
        }

        /// <summary>
        /// Gets or sets the maximum scale.
        /// </summary>
        /// <value>
        /// The maximum scale value.
        /// The default value is 10.0.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// value is less than 1.0.
        /// </exception>
        public float MaxScale
        {
            get { return _maxScale; }
            set
            {
                Argument.IsInRange(value >= 1, "value", "Value must be >= 1.");
                _maxScale = value;
            }
        }

        /// <summary>
        /// Gets or sets the zoom step.
        /// </summary>
        /// <value>
        /// The zoom step.
        /// The default value is 0.05.
        /// </value>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// value is not positive.
        /// </exception>
        public float Step
        {
            get { return _step; }
            set
            {
                Argument.IsPositive(value, "value");
                _step = value;
            }
        }

        /// <summary>
        /// Attaches to the specified widget and installs the necessary event handlers.
        /// </summary>
        /// <param name="widget">The widget.</param>
        protected override void Attach(ImageDataDisplayWidget widget)
        {
            widget.HandlesMouseWheelEvents = true;
            widget.MouseWheel += OnWidgetMouseWheel;
            widget.SizeChanged += OnWidgetSizeChanged;
            base.Attach(widget);
        }
        /// <summary>
        /// Detaches from the specified widget and removes all event handlers.
        /// </summary>
        /// <param name="widget">The widget.</param>
        protected override void Detach(ImageDataDisplayWidget widget)
        {
            widget.MouseWheel -= OnWidgetMouseWheel;
            widget.SizeChanged -= OnWidgetSizeChanged;
            base.Detach(widget);
        }
    }
}

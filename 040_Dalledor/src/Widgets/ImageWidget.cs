using System;
using System.Drawing;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Represents a basic widget that just displays an image.
    /// </summary>
    public class ImageWidget : Widget
    {
        #region Events

        /// <summary>
        /// Occurs when the image was changed.
        /// </summary>
        public event EventHandler ImageCHnaged { add { Events.AddHandler(ImageChangedEvent, value); } remove { Events.RemoveHandler(ImageChangedEvent, value); } }

        /// <summary>
        /// Raises the <see cref="ImageCHnaged"/> event.
        /// </summary>
        /// <param name="e">The empty event arguments.</param>
        protected virtual void OnImageChanged(EventArgs e)
        {
            // Handlers are stored in the Events list under a private key rather than in a field.
            Events.Raise(this, ImageChangedEvent, e);
        }

        #endregion

        private Image _image;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageWidget"/> class.
        /// </summary>
        public ImageWidget()
            : base(WidgetFlags.None)
        {
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set
            {
                // Only the reference is compared, so changing the pixels of the same Image raises
                // no event and no repaint.
                if (!ReferenceEquals(_image, value))
                {
                    _image = value;
                    OnImageChanged(EventArgs.Empty);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Renders the widget.
        /// </summary>
        /// <param name="graphics">The graphics object to render the content on.</param>
        /// <param name="location">The current location.</param>
        /// <param name="clipRectangle">The currently invalid area.</param>
        protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            if (Image != null)
            {
                Rectangle bounds = new Rectangle(location, Size);
                // The image is stretched to the widget's size, not drawn at its own native size.
                graphics.DrawImage(Image, bounds);
            }
        }

        private static readonly Object ImageChangedEvent = new Object();
    }
}

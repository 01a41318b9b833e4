/*
 * Widget that draws an Image stretched to fill its own size. Assigning a different image raises
 * ImageChanged and then invalidates the widget so it repaints.
 */
using System;
using System.Drawing;

namespace Dalledor.Widgets
{
    public class ImageWidget : Widget
    {
        /// <summary>
        /// Key object that identifies this event's handlers in the Events list.
        /// </summary>
        private static readonly object ImageChangedEvent = new object();

        Image _image;

        public ImageWidget()
            : base(WidgetFlags.None)
        {
        }

        public event EventHandler ImageChanged
        {
            add
            {
                Events.AddHandler(ImageChangedEvent, value);
            }

            remove
            {
                Events.RemoveHandler(ImageChangedEvent, value);
            }
        }

        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                // The comparison is by reference, so assigning the same instance again neither
                // raises the event nor repaints.
                if (!ReferenceEquals(_image, value))
                {
                    _image = value;

                    OnImageChanged(EventArgs.Empty);

                    Invalidate();
                }
            }
        }

        protected virtual void OnImageChanged(EventArgs e)
        {
            Events.Raise(this, ImageChangedEvent, e);
        }

        protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
        {
            if (Image != null)
            {
                // DrawImage scales the image to fit this rectangle, which starts at location and
                // has the widget's Size, so the aspect ratio is not kept.
                var dest = new Rectangle(location, Size);

                graphics.DrawImage(Image, dest);
            }
        }
    }
}

/*
 * Shows an optional image followed by one line of text from a string source, and paints only in a
 * GDI+ context. The constructors that take content fit the size at once. Later changes to the
 * image or text source re-fit only while AutoSize is true, and always repaint. AutoResize and
 * OnRender share one layout: the image at the left, vertically centered, a 2-pixel gap, then the
 * text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;

namespace Dalledor.Widgets
{
    using Math = System.Math;
    internal class ImageAndTextContentWidget : Widget
    {
        private Image _image;
        private bool _autoSize;
        private IStringSource _textSource;

        public ImageAndTextContentWidget()
            : base(WidgetFlags.None)
        {
        }

        public ImageAndTextContentWidget(Image image, string text)
            : base(WidgetFlags.None)
        {
            _image = image;
            _textSource = new ConstantString(text);

            AutoResize();
        }

        public ImageAndTextContentWidget(Image image, IStringSource textSource)
            : base(WidgetFlags.None)
        {
            _image = image;
            _textSource = textSource;

            AutoResize();
        }

        /// <summary>
        /// Enabling re-fits at once; disabling keeps the current size.
        /// </summary>
        public bool AutoSize 
        {
            get => _autoSize;
            set
            {
                if (_autoSize != value)
                {
                    _autoSize = value;

                    if (value)
                        AutoResize();
                }
            }
        }

        public Image Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;

                    if (AutoSize)
                        AutoResize();

                    Invalidate();
                }
            }
        }

        public IStringSource TextSource
        {
            get => _textSource;
            set
            {
                if (_textSource != value)
                {
                    _textSource = value;

                    if (AutoSize)
                        AutoResize();

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Width is the image width plus, when the text is not blank, a 2-pixel gap and the text
        /// width; height is the larger of the image and text heights. Example: a 16x16 image and
        /// text measuring 50x15 give 68x16.
        /// </summary>
        private void AutoResize()
        {
            var width = 0;
            var height = 0;

            if (Image != null)
            {
                width += Image.Width;
                height = Image.Height;
            }

            var text = TextSource?.Value;

            // Null, empty or whitespace text adds neither the gap nor any text size, so an
            // image-only widget is exactly the image size and an empty one is 0x0.
            if (!String.IsNullOrWhiteSpace(text))
            {
                if (Image != null)
                {
                    width += 2;
                }

                var textSize = TextRenderer.MeasureText(text, SystemFonts.MessageBoxFont);

                width += textSize.Width;
                height = Math.Max(textSize.Height, height);
            }

            Size = new Size(width, height);
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            var bounds = new Rectangle(location, Size);

            if (context is GdiPlusRenderContext gdiContext)
            {
                if (Image != null)
                {
                    var imageBounds = new Rectangle(
                        bounds.X,
                        bounds.Y + (bounds.Height - Image.Height) / 2,
                        Image.Width,
                        Image.Height);

                    // The text area starts 2 pixels past the image whether or not text follows,
                    // which matches the gap AutoResize adds when text is present.
                    bounds.X += imageBounds.Width + 2;
                    bounds.Width -= imageBounds.Width + 2;

                    gdiContext.Graphics.DrawImage(Image, imageBounds);
                }

                var text = TextSource?.Value;

                if (!String.IsNullOrWhiteSpace(text))
                {
                    var textBounds = bounds;

                    // The text uses the whole remaining height and is centered vertically in it;
                    // in the 68x16 example it occupies X + 18 to the right edge.
                    TextRenderer.DrawText(
                        gdiContext.Graphics,
                        text,
                        SystemFonts.MessageBoxFont,
                        textBounds,
                        SystemColors.ControlText,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}

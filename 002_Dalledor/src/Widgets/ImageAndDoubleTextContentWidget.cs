/*
 * Shows an optional image followed by two stacked text lines, each taken from a string source, and
 * paints only in a GDI+ context. The constructors that take content size the widget to fit at
 * once, even though AutoSize starts out false. After that, changing the image or a text source
 * re-fits only while AutoSize is true, and always repaints. Fitting and drawing share one layout:
 * the image at the left edge, a 2-pixel gap, then a text column with the first line in the upper
 * half and the second in the lower half.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;

namespace Dalledor.Widgets
{
    using Math = System.Math;
    internal class ImageAndDoubleTextContentWidget : Widget
    {
        private Image _image;
        private bool _autoSize;
        private IStringSource _textSource1;
        private IStringSource _textSource2;

        public ImageAndDoubleTextContentWidget()
            : base(WidgetFlags.None)
        {
        }

        /// <summary>
        /// Sets only the first line; the second source stays null.
        /// </summary>
        public ImageAndDoubleTextContentWidget(Image image, string text)
            : base(WidgetFlags.None)
        {
            _image = image;
            _textSource1 = new ConstantString(text);

            AutoResize();
        }

        public ImageAndDoubleTextContentWidget(Image image, IStringSource textSource1, IStringSource textSource2)
            : base(WidgetFlags.None)
        {
            _image = image;
            _textSource1 = textSource1;
            _textSource2 = textSource2;

            AutoResize();
        }

        public bool AutoSize
        {
            get => _autoSize;
            // Turning AutoSize on re-fits at once; turning it off keeps the current size.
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
                // Compared by reference, so assigning the same object again neither re-fits nor
                // repaints.
                if (_image != value)
                {
                    _image = value;

                    if (AutoSize)
                        AutoResize();

                    Invalidate();
                }
            }
        }

        public IStringSource TextSource1
        {
            get => _textSource1;
            set
            {
                if (_textSource1 != value)
                {
                    _textSource1 = value;

                    if (AutoSize)
                        AutoResize();

                    Invalidate();
                }
            }
        }

        public IStringSource TextSource2
        {
            get => _textSource2;
            set
            {
                if (_textSource2 != value)
                {
                    _textSource2 = value;

                    if (AutoSize)
                        AutoResize();

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Width is the icon, a 2-pixel gap when there is text, and the wider of the two text
        /// lines; height is the taller of the icon and the text lines stacked together.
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

            var text1 = TextSource1?.Value;
            var text2 = TextSource2?.Value;

            if (!String.IsNullOrWhiteSpace(text1) || !String.IsNullOrWhiteSpace(text2))
            {
                if (Image != null)
                {
                    width += 2;
                }

                int w = 0;
                int h = 0;

                // A line is measured whenever its text is not null, so a blank but non-null line
                // still adds its measured height here, even though the render step skips drawing
                // it.
                if (text1 != null)
                {
                    var s = TextRenderer.MeasureText(text1, SystemFonts.MessageBoxFont);

                    w = Math.Max(w, s.Width);
                    h += s.Height;
                }

                if (text2 != null)
                {
                    var s = TextRenderer.MeasureText(text2, SystemFonts.MessageBoxFont);

                    w = Math.Max(w, s.Width);
                    h += s.Height;
                }

                // Example: a 16x16 image with lines measuring 50x15 and 40x15 gives width 16 + 2 +
                // 50 = 68 and height max(30, 16) = 30.
                width += w;
                height = Math.Max(h, height);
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
                    // The image is centered vertically, e.g. at Y + 7 for a 16-pixel image in a
                    // 30-pixel widget, and the text area then starts 2 pixels past its right edge.
                    var imageBounds = new Rectangle(
                        bounds.X,
                        bounds.Y + (bounds.Height - Image.Height) / 2,
                        Image.Width,
                        Image.Height);

                    bounds.X += imageBounds.Width + 2;
                    bounds.Width -= imageBounds.Width + 2;

                    gdiContext.Graphics.DrawImage(Image, imageBounds);
                }

                var text1 = TextSource1?.Value;

                if (!String.IsNullOrWhiteSpace(text1))
                {
                    var textBounds = bounds;

                    // The first line gets the upper half of the text area and is centered
                    // vertically within it.
                    textBounds.Height /= 2;

                    TextRenderer.DrawText(
                        gdiContext.Graphics,
                        text1,
                        SystemFonts.MessageBoxFont,
                        textBounds,
                        SystemColors.ControlText,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }

                var text2 = TextSource2?.Value;

                if (!String.IsNullOrWhiteSpace(text2))
                {
                    var textBounds = bounds;

                    // Integer halving: with an odd height such as 31, both bands are 15 rows tall,
                    // and the bottom row belongs to neither.
                    textBounds.Height /= 2;
                    textBounds.Y += textBounds.Height;

                    TextRenderer.DrawText(
                        gdiContext.Graphics,
                        text2,
                        SystemFonts.MessageBoxFont,
                        textBounds,
                        SystemColors.ControlText,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}

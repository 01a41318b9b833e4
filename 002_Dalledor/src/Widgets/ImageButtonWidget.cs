/*
 * Draws a flat button with a fill, a 1-pixel border and a centered image, colored by its state.
 * GetColors picks the state colors. Each hover, pressed or enabled change reported by the base
 * widget triggers a repaint so the colors update. It paints only in a GDI+ context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    internal class ImageButtonWidget : Widget
    {
        private readonly struct ButtonColors
        {
            public ButtonColors(Color backColor, Color borderColor)
            {
                BackColor = backColor;
                BorderColor = borderColor;
            }

            public Color BackColor { get; }

            public Color BorderColor { get; }
        }

        /// <summary>
        /// Fixed fill and border pairs, one for each button state.
        /// </summary>
        private static readonly ButtonColors DisabledColors = new ButtonColors(Color.FromArgb(204, 204, 204), Color.FromArgb(191, 191, 191));
        private static readonly ButtonColors NormalColors = new ButtonColors(Color.FromArgb(225, 225, 225), Color.FromArgb(173, 173, 173));
        private static readonly ButtonColors HoverColors = new ButtonColors(Color.FromArgb(229, 241, 251), Color.FromArgb(0, 120, 215));
        private static readonly ButtonColors PressedColors = new ButtonColors(Color.FromArgb(204, 228, 247), Color.FromArgb(0, 84, 153));

        private Image _image;

        public ImageButtonWidget()
            : base(WidgetFlags.None)
        {
            Cursor = Cursors.Hand;
        }

        public Image Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Priority order: disabled beats pressed, pressed beats hover, and hover beats normal, so
        /// a pressed button keeps its pressed colors while the pointer is over it.
        /// </summary>
        private ButtonColors GetColors()
        {
            if (!IsEffectiveEnabled)
                return DisabledColors;

            if (IsPressed)
                return PressedColors;

            if (IsMouseOver)
                return HoverColors;

            return NormalColors;
        }

        protected override void OnIsMouseOverChanged(EventArgs e)
        {
            base.OnIsMouseOverChanged(e);

            Invalidate();
        }

        protected override void OnIsPressedChanged(EventArgs e)
        {
            base.OnIsPressedChanged(e);

            Invalidate();
        }

        protected override void OnIsEffectiveEnabledChanged(EventArgs e)
        {
            base.OnIsEffectiveEnabledChanged(e);

            Invalidate();
        }

        protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
        {
            var bounds = new Rectangle(location, Size);

            if (context is GdiPlusRenderContext gdiContext)
            {
                var graphics = gdiContext.Graphics;
                var colors = GetColors();

                using (var brush = new SolidBrush(colors.BackColor))
                {
                    graphics.FillRectangle(brush, bounds);
                }

                using (var pen = new Pen(colors.BorderColor))
                {
                    var rectangle = bounds;

                    // Outlining a rectangle with a 1-pixel pen covers one pixel past its width and
                    // height, so the rectangle is shrunk by one to keep the border inside the
                    // bounds.
                    rectangle.Width -= 1;
                    rectangle.Height -= 1;

                    graphics.DrawRectangle(pen, rectangle);
                }

                if (Image != null)
                {
                    var imageBounds = new Rectangle(location, Image.Size);

                    // Centered by integer halving: a 16-pixel image in a 24-pixel button is offset
                    // by 4, and an image larger than the button gets a negative offset.
                    imageBounds.X += (Width - Image.Width) / 2;
                    imageBounds.Y += (Height - Image.Height) / 2;

                    graphics.DrawImage(Image, imageBounds);
                }
            }
        }
    }
}

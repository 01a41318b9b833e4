/*
 * Draws images through IImageRenderer, either straight onto a Graphics or into a bitmap made from
 * an image matrix, whose pixels are then read back into that matrix. NoImageRenderer fills the
 * area with dark gray and centers a fixed caption, and RenderUtility supplies centered text
 * drawing and a fallback font.
 */
using System;
using System.Drawing;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;

namespace Recar2.UI
{
    public static class ImageRendererExtensions
    {
        public static void Render(this Graphics g, IImageRenderer render)
        {
            Verify.Argument.IsNotNull(render, nameof(render));
            Verify.Argument.IsNotNull(g, nameof(g));

            render.Render(g);
        }

        /// <summary>
        /// The render argument is checked before the matrix, so a null renderer throws even when a
        /// null or empty matrix would otherwise return without doing anything.
        /// </summary>
        public static void Render(this IImageMatrix matrix, IImageRenderer render)
        {
            Verify.Argument.IsNotNull(render, nameof(render));

            if (matrix == null || matrix.IsEmpty)
                return;

            using (Bitmap image = matrix.TryCreateBitmap())
            {
                using (Graphics g = Graphics.FromImage(image))
                    render.Render(g);

                // Only Matrix and ColorMatrix receive the drawn pixels; for any other matrix type
                // the drawing is discarded along with the bitmap.
                switch (matrix)
                {
                    case Matrix m: m.Load(GdiPlusMatrixReader.Instance, image); break;
                    case ColorMatrix m: m.Load(GdiPlusMatrixReader.Instance, image); break;
                }
            }
        }
    }

    public sealed class NoImageRenderer : IImageRenderer, IDisposable
    {
        private readonly Brush _backgroundBrush;

        private readonly Color _textColor;
        public Font Font { get; set; } = new Font("Calibri", 20);

        public NoImageRenderer(Color? textColor = null)
        {
            _textColor = textColor ?? Color.AliceBlue;
            _backgroundBrush = new SolidBrush(Color.FromArgb(50, 50, 50));
        }

        public void Render(Graphics g)
        {
            // Text size follows the clip width: a 260-unit-wide area gives 260 / 13 = 20, and a
            // new Font is made only when this differs from the current size.
            var textSize = g.VisibleClipBounds.Width / 13;
            if (Font.Size != textSize)
                Font = new Font(Font.Name, textSize);

            g.FillRectangle(_backgroundBrush, g.VisibleClipBounds);
            RenderUtility.DrawText(g, "Нет изображения", Font ?? RenderUtility.DefaultFont, _textColor);
        }

        public void Dispose()
        {
            _backgroundBrush.Dispose();
        }
    }

    static class RenderUtility
    {
        private readonly static StringFormat _format = new StringFormat
        {
            Alignment = StringAlignment.Center,
            LineAlignment = StringAlignment.Center
        };

        public static void DrawText(Graphics g, string text, Font font, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color))
                g.DrawString(text, font, brush, g.VisibleClipBounds, _format);
        }

        public static Font DefaultFont { get; } = new Font("Arial", 30, FontStyle.Bold, GraphicsUnit.Pixel);
    }
}

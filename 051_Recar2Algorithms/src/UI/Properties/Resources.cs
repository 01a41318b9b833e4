using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Algorithms.UI.Properties
{
    /// <summary>
    /// The icons of the image source factories. The part came without its image resources, so
    /// each is drawn here: a 16x16 glyph for the kind of image source it stands for.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Draw(System.Action<Graphics> paint)
        {
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                paint(g);
            }
            return bitmap;
        }

        /// <summary>A framed picture: a still image matrix as the source.</summary>
        internal static Bitmap ImgImageMatrixImageSource => Draw(g =>
        {
            g.DrawRectangle(Pens.DimGray, 1, 2, 13, 11);
            g.FillPolygon(Brushes.SeaGreen, new[] { new Point(2, 12), new Point(6, 6), new Point(9, 10), new Point(11, 8), new Point(14, 12) });
            g.FillEllipse(Brushes.Goldenrod, 9, 4, 3, 3);
        });

        /// <summary>A film camera: a video stream as the source.</summary>
        internal static Bitmap ImgVideoImageSource => Draw(g =>
        {
            g.FillRectangle(Brushes.SteelBlue, 1, 4, 10, 8);
            g.FillPolygon(Brushes.SteelBlue, new[] { new Point(11, 8), new Point(15, 5), new Point(15, 11) });
        });
    }
}

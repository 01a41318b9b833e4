using System.Drawing;
using System.Drawing.Drawing2D;

namespace Dalledor.Video.Properties
{
    /// <summary>
    /// The small images of the file video setup control. The part came without its image
    /// resources, so each is drawn here: a 16x16 glyph for what its button or label stands for.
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

        /// <summary>A clock: the delay between frames.</summary>
        internal static Bitmap delay => Draw(g =>
        {
            g.DrawEllipse(Pens.DimGray, 1, 1, 13, 13);
            g.DrawLine(Pens.DimGray, 8, 8, 8, 3);
            g.DrawLine(Pens.DimGray, 8, 8, 11, 10);
        });

        /// <summary>Stacked strips: the streams of a file.</summary>
        internal static Bitmap streams => Draw(g =>
        {
            for (var i = 0; i < 3; i++)
                g.FillRectangle(Brushes.SteelBlue, 1, 2 + 5 * i, 14, 3);
        });

        /// <summary>An arrow: the direction of play.</summary>
        internal static Bitmap dir => Draw(g =>
        {
            g.FillPolygon(Brushes.ForestGreen, new[] { new Point(3, 2), new Point(13, 8), new Point(3, 14) });
        });

        /// <summary>A grey ramp: the palette of an 8-bit file.</summary>
        internal static Bitmap palette => Draw(g =>
        {
            for (var i = 0; i < 4; i++)
                using (var brush = new SolidBrush(Color.FromArgb(255, 40 + 60 * i, 40 + 60 * i, 40 + 60 * i)))
                    g.FillRectangle(brush, 1 + 3.5f * i, 2, 3.5f, 12);
        });

        /// <summary>A turning arrow: rotate the image.</summary>
        internal static Bitmap rotate => Draw(g =>
        {
            g.DrawArc(Pens.DarkOrange, 2, 2, 12, 12, 30, 270);
            g.FillPolygon(Brushes.DarkOrange, new[] { new Point(12, 1), new Point(15, 6), new Point(10, 6) });
        });

        /// <summary>A folder: choose a file.</summary>
        internal static Bitmap folder => Draw(g =>
        {
            g.FillRectangle(Brushes.Goldenrod, 1, 3, 6, 3);
            g.FillRectangle(Brushes.Gold, 1, 5, 14, 9);
        });

        /// <summary>A triangle, 32x32: the start button of the video navigator (034).</summary>
        internal static Bitmap start32 => Draw32(g =>
            g.FillPolygon(Brushes.ForestGreen, new[] { new Point(9, 5), new Point(27, 16), new Point(9, 27) }));

        /// <summary>A square, 32x32: the stop button of the video navigator (034).</summary>
        internal static Bitmap stop32 => Draw32(g => g.FillRectangle(Brushes.Firebrick, 7, 7, 18, 18));

        private static Bitmap Draw32(System.Action<Graphics> paint)
        {
            var bitmap = new Bitmap(32, 32);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                paint(g);
            }
            return bitmap;
        }
    }
}

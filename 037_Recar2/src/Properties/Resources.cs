using System.Drawing;
using System.Drawing.Drawing2D;

namespace Recar2.Properties
{
    /// <summary>
    /// The images of the video channel screens and the camera screens. The part came without its
    /// image resources, so each is drawn here: a 16x16 glyph for what its tab, window or state
    /// stands for.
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

        /// <summary>A film camera: the video tab.</summary>
        internal static Bitmap ImgVideo => Draw(g =>
        {
            g.FillRectangle(Brushes.SteelBlue, 1, 4, 10, 8);
            g.FillPolygon(Brushes.SteelBlue, new[] { new Point(11, 8), new Point(15, 5), new Point(15, 11) });
        });

        /// <summary>A number plate: the recognition tab.</summary>
        internal static Bitmap ImgRecognition => Draw(g =>
        {
            g.FillRectangle(Brushes.White, 1, 5, 14, 6);
            g.DrawRectangle(Pens.Black, 1, 5, 14, 6);
            for (var i = 0; i < 4; i++)
                g.FillRectangle(Brushes.Black, 3 + 3 * i, 7, 2, 3);
        });

        /// <summary>Two opposite arrows: the directions tab.</summary>
        internal static Bitmap ImgDirections => Draw(g =>
        {
            g.FillPolygon(Brushes.ForestGreen, new[] { new Point(1, 5), new Point(6, 1), new Point(6, 9) });
            g.FillRectangle(Brushes.ForestGreen, 6, 4, 8, 2);
            g.FillPolygon(Brushes.Firebrick, new[] { new Point(15, 11), new Point(10, 7), new Point(10, 15) });
            g.FillRectangle(Brushes.Firebrick, 2, 10, 8, 2);
        });

        /// <summary>Four small screens: the other channels tab.</summary>
        internal static Bitmap ImgOtherChannels => Draw(g =>
        {
            for (var i = 0; i < 4; i++)
                g.FillRectangle(Brushes.SlateGray, 1 + 8 * (i % 2), 2 + 7 * (i / 2), 6, 5);
        });

        /// <summary>A lined page: the window of a video channel's log.</summary>
        internal static Icon logIcon
        {
            get
            {
                using (var bitmap = Draw(g =>
                {
                    g.FillRectangle(Brushes.White, 2, 1, 12, 14);
                    g.DrawRectangle(Pens.DimGray, 2, 1, 12, 14);
                    for (var i = 0; i < 4; i++)
                        g.DrawLine(Pens.SteelBlue, 4, 4 + 3 * i, 12, 4 + 3 * i);
                }))
                {
                    return Icon.FromHandle(bitmap.GetHicon());
                }
            }
        }

        /// <summary>An exclamation mark: the camera asks for a login.</summary>
        internal static Bitmap exclamation => Draw(g =>
        {
            g.FillEllipse(Brushes.Orange, 1, 1, 14, 14);
            g.FillRectangle(Brushes.White, 7, 3, 2, 7);
            g.FillRectangle(Brushes.White, 7, 11, 2, 2);
        });

        /// <summary>A cross in a circle: the camera failed.</summary>
        internal static Bitmap cross_circle_frame => Draw(g =>
        {
            g.FillEllipse(Brushes.Firebrick, 1, 1, 14, 14);
            using (var pen = new Pen(Color.White, 2))
            {
                g.DrawLine(pen, 5, 5, 11, 11);
                g.DrawLine(pen, 11, 5, 5, 11);
            }
        });

        /// <summary>Linked nodes: the camera is being queried over the network.</summary>
        internal static Bitmap network => Draw(g =>
        {
            g.DrawLine(Pens.SteelBlue, 8, 4, 3, 12);
            g.DrawLine(Pens.SteelBlue, 8, 4, 13, 12);
            g.FillEllipse(Brushes.SteelBlue, 5, 1, 6, 6);
            g.FillEllipse(Brushes.SteelBlue, 0, 10, 6, 6);
            g.FillEllipse(Brushes.SteelBlue, 10, 10, 6, 6);
        });

        /// <summary>A tick in a circle: the camera is ready.</summary>
        internal static Bitmap tick_circle_frame => Draw(g =>
        {
            g.FillEllipse(Brushes.ForestGreen, 1, 1, 14, 14);
            using (var pen = new Pen(Color.White, 2))
                g.DrawLines(pen, new[] { new Point(4, 8), new Point(7, 11), new Point(12, 5) });
        });
    }
}

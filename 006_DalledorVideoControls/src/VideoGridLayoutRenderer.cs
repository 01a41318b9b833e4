/*
 * Draws a layout thumbnail as near-opaque white lines. The outer frame is stroked once as a
 * rectangle. Each slot's edges are then split into unit-cell segments and drawn. A HashSet of
 * segments, pre-seeded with the outer border, makes sure an edge shared by neighbouring slots or
 * lying on the frame is stroked only once. RenderToBitmap adds argument checks and a transparent
 * bitmap around Render, and the toolbar uses it for its layout buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Dalledor.Layout;

namespace Dalledor.Video.Controls
{
    public static class VideoGridLayoutRenderer
    {
        private static void DrawSegment(Graphics graphics, Pen pen, Rectangle bounds, Segment segment, float cellW, float cellH, float pw)
        {
            PointF pa = new PointF(bounds.X + segment.X * (cellW + pw) + pw / 2, bounds.Y + segment.Y * (cellH + pw) + pw / 2);
            PointF pb = new PointF(bounds.X + (segment.X + segment.W) * (cellW + pw) + pw / 2, bounds.Y + (segment.Y + segment.H) * (cellH + pw) + pw / 2);
            graphics.DrawLine(pen, pa, pb);
        }

        public static void Render(IVideoGridLayout layout, Graphics graphics, Rectangle bounds)
        {
            float lineWidth = 2f;
            // The cell size leaves room for Columns+1 lines of lineWidth each. E.g. Width 34 with
            // 2 columns gives (34 - 3*2)/2 = 14 pixels per cell, with the lines centred at 1, 17
            // and 33.
            float cellW = (bounds.Width - (layout.Columns + 1) * lineWidth) / ((float)layout.Columns);
            float cellH = (bounds.Height - (layout.Rows + 1) * lineWidth) / ((float)layout.Rows);

            // Each Segment is one unit edge of the cell grid: (X,Y) is a grid-line intersection
            // and (W,H) is (1,0) for a horizontal edge or (0,1) for a vertical one.
            HashSet<Segment> drawenSegments = new HashSet<Segment>(Segment.EqualityComparer);

            graphics.SmoothingMode = SmoothingMode.HighQuality;
            using (Pen pen = new Pen(Color.FromArgb(250, 255, 255, 255), lineWidth))
            {
                // The rectangle is inset by half the pen width so the whole stroke stays inside
                // bounds.
                graphics.DrawRectangle(pen, bounds.X + lineWidth / 2, bounds.Y + lineWidth / 2,
                    bounds.Width - lineWidth, bounds.Height - lineWidth);

                // Outer border segments are recorded without being drawn, because the rectangle
                // above already covers them; slot edges lying on the border then fail Add and are
                // skipped.
                for (int r = 0; r < layout.Rows; r++)
                {
                    Segment left = new Segment(0, r, 0, 1);
                    Segment right = new Segment(layout.Columns, r, 0, 1);
                    drawenSegments.Add(left);
                    drawenSegments.Add(right);
                }
                for (int c = 0; c < layout.Columns; c++)
                {
                    Segment top = new Segment(c, 0, 1, 0);
                    Segment bot = new Segment(c, layout.Rows, 1, 0);
                    drawenSegments.Add(top);
                    drawenSegments.Add(bot);
                }

                // Each slot contributes Width top and bottom segments and Height left and right
                // segments. Add returns false for an edge already drawn by an adjacent slot, so
                // shared edges are stroked once.
                foreach (VideoImageSlotGeometry slot in layout.GetSlots())
                {
                    for (int x = 0; x < slot.Width; x++)
                    {
                        Segment ts = new Segment(slot.X + x, slot.Y, 1, 0);
                        Segment bs = new Segment(slot.X + x, slot.Y + slot.Height, 1, 0);

                        if (drawenSegments.Add(ts))
                        {
                            DrawSegment(graphics, pen, bounds, ts, cellW, cellH, lineWidth);
                        }
                        if (drawenSegments.Add(bs))
                        {
                            DrawSegment(graphics, pen, bounds, bs, cellW, cellH, lineWidth);
                        }
                    }
                    for (int y = 0; y < slot.Height; y++)
                    {
                        Segment ls = new Segment(slot.X, slot.Y + y, 0, 1);
                        Segment rs = new Segment(slot.X + slot.Width, slot.Y + y, 0, 1);
                        if (drawenSegments.Add(ls))
                        {
                            DrawSegment(graphics, pen, bounds, ls, cellW, cellH, lineWidth);
                        }
                        if (drawenSegments.Add(rs))
                        {
                            DrawSegment(graphics, pen, bounds, rs, cellW, cellH, lineWidth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The caller owns the returned bitmap and must dispose it. The background is cleared to
        /// transparent so only the grid lines are visible.
        /// </summary>
        public static Bitmap RenderToBitmap(IVideoGridLayout layout, Size size)
        {
            Verify.Argument.IsNotNull(layout, nameof(layout));
            Verify.Argument.IsInRange(size.Width > 0 && size.Height > 0, nameof(size), "Size must be positive");

            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.Transparent);
                Render(layout, graphics, new Rectangle(Point.Empty, size));
            }
            return bitmap;
        }

        /// <summary>
        /// Value key for one unit grid edge; equality compares all four fields.
        /// </summary>
        private struct Segment : IEquatable<Segment>
        {
            private sealed class SegmentEqualityComparer : IEqualityComparer<Segment>
            {
                public bool Equals(Segment x, Segment y) => x == y;

                public int GetHashCode(Segment obj) => obj.GetHashCode();
            }

            public static IEqualityComparer<Segment> EqualityComparer { get; } = new SegmentEqualityComparer();

            public readonly int X;
            public readonly int Y;

            public readonly int W;
            public readonly int H;

            public Segment(int x, int y, int w, int h)
            {
                X = x; Y = y;
                W = w; H = h;
            }

            public static bool operator ==(Segment left, Segment right) =>
                left.X == right.X && left.Y == right.Y && left.W == right.W && left.H == right.H;

            public static bool operator !=(Segment left, Segment right) => !(left == right);

            /// <summary>
            /// Packs the fields into 8-bit lanes. Values over 255 spill into neighbouring lanes,
            /// which only adds hash collisions, since equality still checks every field.
            /// </summary>
            public override int GetHashCode()
            {
                return (X << 24) | (Y << 16) | (W << 8) | H;
            }

            public override bool Equals(object obj) =>
                obj is Segment s ? this == s : false;

            public bool Equals(Segment other) => this == other;
        }
    }
}

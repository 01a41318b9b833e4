/*
 * Draws lines and filled polygons into a BinaryMask, finds the bounding box of its set bits, and
 * overwrites bytes of a matrix where the mask is clear. Every method works directly on the mask's
 * word array: row y starts at word RowSize * y, and pixel x is bit x % sizeof(ulong) of word x /
 * sizeof(ulong), where sizeof(ulong) is 8. FillPolygon works scanline by scanline. For each row it
 * collects edge crossings through FindIntersectionOffsets and GetIntersectionX, sorts them, and
 * fills each consecutive pair with DrawHorizontalLine.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    /// <summary>
    /// Вспомогательные функции для <see cref="BinaryMask"/>.
    /// </summary>
    public static class BinaryMaskExtensions
    {
        /// <summary>
        /// Returns the X where edge p1–p2 crosses scanline y, or null when the edge misses it.
        /// </summary>
        private static int? GetIntersectionX(int y, Point p1, Point p2)
        {
            // An endpoint on the scanline is reported only when it is the upper end of the edge,
            // so a vertex between an upward and a downward edge is counted once.
            if (p1.Y == y)
            {
                return p2.Y > y ? p1.X : (int?)null;
            }

            if (p2.Y == y)
            {
                return p1.Y > y ? p2.X : (int?)null;
            }

            if (p1.Y < y && p2.Y < y)
            {
                return null;
            }

            if (p1.Y > y && p2.Y > y)
            {
                return null;
            }

            if (p1.X == p2.X)
            {
                return p1.X;
            }

            // Interpolates from the upper endpoint with integer division, which truncates toward
            // zero: top (2, 0), bottom (10, 8) and y = 4 give 2 + 4 * 8 / 8 = 6. bottom.Y - top.Y
            // is never zero here, because equal Y values have already returned.
            var top = p1.Y < p2.Y ? p1 : p2;
            var bottom = p1.Y < p2.Y ? p2 : p1;
            return top.X + ((y - top.Y) * (bottom.X - top.X) / (bottom.Y - top.Y));
        }

        /// <summary>
        /// Рисует наложение между двумя точками.
        /// </summary>
        /// <param name="mask">Матрица.</param>
        /// <param name="p1">Первая точка.</param>
        /// <param name="p2">Вторая точка.</param>
        public static void DrawLine(this BinaryMask mask, Point p1, Point p2)
        {
            Verify.Argument.IsNotNull(mask, nameof(mask));
            Verify.Argument.IsTrue(p1.X >= 0 && p1.X < mask.Width && p1.Y >= 0 && p1.Y < mask.Height, nameof(p1), "Coordinates out of range.");
            Verify.Argument.IsTrue(p2.X >= 0 && p2.X < mask.Width && p2.Y >= 0 && p2.Y < mask.Height, nameof(p2), "Coordinates out of range.");

            // Bresenham stepping: dx and dy are absolute extents, and xinc and yinc are the step
            // directions. Both endpoints must lie inside the mask, which keeps every intermediate
            // pixel inside too.
            int dx = p2.X > p1.X ? p2.X - p1.X : p1.X - p2.X;
            int dy = p2.Y > p1.Y ? p2.Y - p1.Y : p1.Y - p2.Y;
            int xinc = p2.X >= p1.X ? 1 : -1;
            int yinc = p2.Y >= p1.Y ? 1 : -1;

            // When the line is wider than tall, X advances every step and slope, an integer error
            // term, decides when Y steps. For (0, 0) to (4, 2) the error runs 0, 4, 0, 4 and sets
            // (1, 0), (2, 1), (3, 1), (4, 2).
            if (dy < dx)
            {
                var slope = 2 * dy - dx;
                var incE = 2 * dy;
                var incNE = 2 * (dy - dx);
                mask[p1.X, p1.Y] = true;
                var x = p1.X + xinc;
                var y = p1.Y;
                for (int i = 1; i <= dx; i++)
                {
                    if (slope > 0)
                    {
                        slope += incNE;
                        y += yinc;
                    }
                    else
                    {
                        slope += incE;
                    }

                    mask[x, y] = true;
                    x += xinc;
                }
            }
            else
            {
                // Y now advances every step, with the roles of dx and dy swapped. Equal extents
                // take this branch and give a pure diagonal, and a single point (dx = dy = 0) only
                // sets p1.
                var slope = 2 * dx - dy;
                var incE = 2 * dx;
                var incNE = 2 * (dx - dy);
                mask[p1.X, p1.Y] = true;
                var x = p1.X;
                var y = p1.Y + yinc;
                for (int i = 1; i <= dy; i++)
                {
                    if (slope > 0)
                    {
                        slope += incNE;
                        x += xinc;
                    }
                    else
                    {
                        slope += incE;
                    }

                    mask[x, y] = true;
                    y += yinc;
                }
            }
        }

        /// <summary>
        /// Appends, without clearing, the crossings of scanline y with every edge, starting with
        /// the closing edge from the last point to the first. A horizontal edge lying on the
        /// scanline adds both of its endpoints, so its span gets filled.
        /// </summary>
        private static void FindIntersectionOffsets(int y, Point[] points, List<int> offsets)
        {
            var p1 = points[points.Length - 1];
            for (int i = 0; i < points.Length; i++)
            {
                var p2 = points[i];
                if (p1.Y == p2.Y)
                {
                    if (p1.Y == y)
                    {
                        offsets.Add(p1.X);
                        offsets.Add(p2.X);
                    }
                }
                else
                {
                    var x = GetIntersectionX(y, p1, p2);
                    if (x.HasValue)
                    {
                        offsets.Add(x.Value);
                    }
                }

                p1 = p2;
            }
        }

        /// <summary>
        /// Sets bits x1 through x2 inclusive in row y: first the bits of the first word from x1 on,
        /// then whole words, then the low bits of the last word. For x1 = 5 and x2 = 20, l = 16.
        /// Bits 5–7 of word 0 are set (l becomes 13), word 1 is written as ulong.MaxValue (l
        /// becomes 5), and the low 5 bits of word 2 are set.
        /// </summary>
        private static void DrawHorizontalLine(BinaryMask mask, int y, int x1, int x2)
        {
            ulong[] data = mask.Data;

            int l = x2 - x1 + 1;
            int i = mask.RowSize * y + (x1 / sizeof(ulong));

            ulong first = 0;
            int m = x1 % sizeof(ulong);
            while (l > 0)
            {
                first |= (ulong)1 << m;
                m++;
                l--;
                if (m >= sizeof(ulong))
                {
                    break;
                }
            }

            if (first != 0)
            {
                data[i++] |= first;
            }

            while (l >= sizeof(ulong))
            {
                data[i++] = ulong.MaxValue;
                l -= sizeof(ulong);
            }

            if (l > 0)
            {
                data[i] |= ((ulong)1 << l) - 1;
            }
        }

        /// <summary>
        /// Рисует полигон.
        /// </summary>
        /// <param name="mask">Матрица.</param>
        /// <param name="points">Точки, определяющие полигон.</param>
        public static void FillPolygon(this BinaryMask mask, params Point[] points)
        {
            Verify.Argument.IsNotNull(mask, nameof(mask));

            // Fewer than two points or an empty mask draws nothing. Two points are drawn as a
            // line, which requires both of them to lie inside the mask.
            if (points == null || points.Length <= 1 || mask.IsEmpty)
            {
                return;
            }
            
            if (points.Length == 2)
            {
                DrawLine(mask, points[0], points[1]);
                return;
            }

            // Rows are limited to the points' Y range clipped to the mask height, so vertices may
            // lie outside the mask.
            var ymin = points[0].Y;
            var ymax = ymin;
            for (int i = 1; i < points.Length; i++)
            {
                var p = points[i];
                if (p.Y < ymin)
                {
                    ymin = p.Y;
                }
                else if (p.Y > ymax)
                {
                    ymax = p.Y;
                }
            }

            if (ymin < 0)
            {
                ymin = 0;
            }

            if (ymax >= mask.Height)
            {
                ymax = mask.Height - 1;
            }

            // One list is reused for every row; it is cleared only after a row that produced
            // crossings, because a row with none leaves it empty.
            var offsets = new List<int>(points.Length * 2);
            for (int y = ymin; y <= ymax; y++)
            {
                FindIntersectionOffsets(y, points, offsets);
                if (offsets.Count > 0)
                {
                    offsets.Sort();
                    // Sorted crossings pair up as inside spans, e.g. offsets 3, 9, 14, 20 fill 3–9
                    // and 14–20. An unpaired last offset is ignored. Each span is clipped to the
                    // mask width, or skipped if it lies wholly outside.
                    for (int i = 0; i < offsets.Count - 1; i += 2)
                    {
                        var x1 = offsets[i];
                        var x2 = offsets[i + 1];
                        if (x2 < 0 || x1 >= mask.Width)
                        {
                            continue;
                        }

                        if (x1 < 0)
                        {
                            x1 = 0;
                        }

                        if (x2 >= mask.Width)
                        {
                            x2 = mask.Width - 1;
                        }

                        DrawHorizontalLine(mask, y, x1, x2);
                    }

                    offsets.Clear();
                }
            }
        }

        /// <summary>
        /// Возвращает ограничивающий прямоугольник для области, помеченной TRUE.
        /// </summary>
        /// <param name="mask">Матрица.</param>
        public static Rectangle GetLabelingBounds(this BinaryMask mask)
        {
            Verify.Argument.IsNotNull(mask, nameof(mask));

            if (mask.IsEmpty)
            {
                return Rectangle.Empty;
            }

            // Bounds start inverted, with the minimum at the far edge and the maximum at zero, so
            // the first set bit narrows both.
            int xmin = mask.Width - 1;
            int xmax = 0;
            int ymin = mask.Height - 1;
            int ymax = 0;

            ulong[] data = mask.Data;
            int o = 0;
            int r = mask.Width % sizeof(ulong);
            for (int y = 0; y < mask.Height; y++)
            {
                for (int i = 0; i < mask.RowSize; i++)
                {
                    // Only the low sizeof(ulong) bits of a word carry pixels. In the row's last
                    // word the mask narrows to the low r bits, so bits past Width are ignored;
                    // e.g. Width 10 gives RowSize 2 and r = 2, leaving only pixels 8 and 9 in the
                    // last word.
                    ulong value = data[o] & (((ulong)1 << sizeof(ulong)) - 1);
                    o++;
                    if (i == mask.RowSize - 1 && r != 0)
                    {
                        value &= ((ulong)1 << r) - 1;
                    }
                    
                    if (value != 0)
                    {
                        if (y < ymin)
                        {
                            ymin = y;
                        }

                        if (y > ymax)
                        {
                            ymax = y;
                        }

                        // Shifts the word right one bit per pixel and stops once no set bits
                        // remain, so x always names the pixel of the current low bit.
                        var x = i * sizeof(ulong);
                        do
                        {
                            if ((value & 1) == 1)
                            {
                                if (x < xmin)
                                {
                                    xmin = x;
                                }

                                if (x > xmax)
                                {
                                    xmax = x;
                                }
                            }

                            value >>= 1;
                            x++;
                        } while (value != 0);
                    }
                }
            }

            // An axis with no set bit keeps its inverted bounds, which yields Rectangle.Empty.
            // Otherwise the size counts both ends.
            return xmin > xmax || ymin > ymax ? Rectangle.Empty : new Rectangle(xmin, ymin, xmax - xmin + 1, ymax - ymin + 1);
        }

        /// <summary>
        /// Помечает матрицу флагами в маске.
        /// </summary>
        /// <param name="mask">Маска (размер маски должен совпадать с размеров матрицы).</param>
        public static void Markup(this BaseMatrix<byte> matrix, BinaryMask mask, byte maskedValue)
        {
            // Writes maskedValue into every byte whose mask bit is clear and leaves the others
            // untouched. The byte index advances once per pixel, treating matrix.Data as rows of
            // Width bytes laid end to end.
            Verify.Argument.IsNotNull(mask, nameof(mask));
            Verify.Argument.IsTrue(matrix.Width == mask.Width && matrix.Height == mask.Height, nameof(mask), "Mask size must match matrix size.");

            byte[] data = matrix.Data;
            ulong[] maskData = mask.Data;
            int i = 0;
            int o = 0;
            for (int y = 0; y < matrix.Height; y++)
            {
                int k = 0;
                ulong maskValue = 0;
                int mi = o;
                for (int x = 0; x < mask.Width; x++)
                {
                    // A new word is loaded every sizeof(ulong) pixels and shifted right in
                    // between, so the current pixel is always bit 0.
                    if (k == 0)
                    {
                        maskValue = maskData[mi++];
                    }
                    else
                    {
                        maskValue >>= 1;
                    }

                    k = (k + 1) % sizeof(ulong);

                    if ((maskValue & 1) == 0)
                    {
                        data[i] = maskedValue;
                    }

                    i++;
                }
                o += mask.RowSize;
            }
        }
    }
}

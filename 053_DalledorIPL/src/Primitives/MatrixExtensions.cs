/*
 * Draws lines, closed outlines and filled polygons into a BinaryMatrix, finds the bounding box of
 * its true cells, and overwrites bytes of a matrix where a mask is false. The methods index Data
 * as rows laid end to end, so pixel (x, y) sits at y * Width + x. FillPolygon first draws the
 * closed outline with DrawLine. It then scans the rows for runs of true cells and fills between
 * them.
 */
using System.Collections.Generic;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Dalledor.IPL.Primitives
{
    public static class MatrixExtensions
    {
        /// <summary>
        /// Отрисовка линии.
        /// </summary>
        /// <param name="matrix">Матрица.</param>
        /// <param name="p1">Первая точка.</param>
        /// <param name="p2">Вторая точка.</param>
        public static void DrawLine(this BinaryMatrix matrix, Point p1, Point p2)
        {
            Verify.Argument.IsTrue(p1.X >= 0 && p1.X < matrix.Width && p1.Y >= 0 && p1.Y < matrix.Height, nameof(p1), "Coordinates out of range.");
            Verify.Argument.IsTrue(p2.X >= 0 && p2.X < matrix.Width && p2.Y >= 0 && p2.Y < matrix.Height, nameof(p2), "Coordinates out of range.");

            // Same Bresenham stepping as for BinaryMask: the longer extent advances every step,
            // and an integer error term decides when the other coordinate steps. For (0, 0) to (2,
            // 5) it sets (0, 0), (0, 1), (1, 2), (1, 3), (2, 4), (2, 5).
            int dx = p2.X > p1.X ? p2.X - p1.X : p1.X - p2.X;
            int dy = p2.Y > p1.Y ? p2.Y - p1.Y : p1.Y - p2.Y;
            int xinc = p2.X >= p1.X ? 1 : -1;
            int yinc = p2.Y >= p1.Y ? 1 : -1;

            if (dy < dx)
            {
                var slope = 2 * dy - dx;
                var incE = 2 * dy;
                var incNE = 2 * (dy - dx);
                matrix[p1.X, p1.Y] = true;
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

                    matrix[x, y] = true;
                    x += xinc;
                }
            }
            else
            {
                var slope = 2 * dx - dy;
                var incE = 2 * dx;
                var incNE = 2 * (dx - dy);
                matrix[p1.X, p1.Y] = true;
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

                    matrix[x, y] = true;
                    y += yinc;
                }
            }
        }

        /// <summary>
        /// Рисует полигон.
        /// </summary>
        /// <param name="matrix">Матрица.</param>
        /// <param name="points">Точки, определяющие полигон.</param>
        public static void DrawPolygon(this BinaryMatrix matrix, params Point[] points)
        {
            // Connects each point to the next and the last point back to the first. Fewer than two
            // points draws nothing, and every point must lie inside the matrix.
            if (points.Length > 1)
            {
                var p1 = points[0];
                for (int i = 1; i < points.Length; i++)
                {
                    var p2 = points[i];
                    DrawLine(matrix, p1, p2);
                    p1 = p2;
                }

                DrawLine(matrix, p1, points[0]);
            }
        }

        /// <summary>
        /// Заполняет полигон.
        /// </summary>
        /// <param name="matrix">Матрица.</param>
        /// <param name="points">Точки, определяющие полигон.</param>
        public static void FillPolygon(this BinaryMatrix matrix, params Point[] points)
        {
            // Рисуем контур
            if (points.Length <= 1)
            {
                return;
            }

            // The outline is drawn first because the fill below finds the interior only from true
            // cells in the matrix. Any true cells already present also act as borders.
            var p1 = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                var p2 = points[i];
                DrawLine(matrix, p1, p2);
                p1 = p2;
            }

            DrawLine(matrix, p1, points[0]);

            // Заполняем контур
            var lines = new List<Line>();

            bool[] data = matrix.Data;
            int idx = 0;
            for (int y = 0; y < matrix.Height; y++)
            {
                // Within a row, each run of adjacent true cells counts as one border crossing. The
                // first crossing opens a span at the start of its run, and the next crossing
                // closes it at the start of the next run. A row with outline cells at x = 2 and x
                // = 7 records cells 2 to 6; cell 7 is already set. A span still open at the end of
                // the row is dropped.
                bool inner = false;
                bool border = false;
                int s = 0;
                for (int x = 0; x < matrix.Width; x++)
                {
                    bool value = data[idx];
                    if (value)
                    {
                        if (!border)
                        {
                            inner = !inner;
                            border = true;
                            if (inner)
                            {
                                s = idx;
                            }
                            else
                            {
                                lines.Add(new Line(s, idx));
                            }
                        }
                    }
                    else
                    {
                        border = false;
                    }

                    idx++;
                }
            }

            // Spans are collected over the whole scan and filled afterwards, Begin inclusive and
            // End exclusive.
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                for (int j = line.Begin; j < line.End; j++)
                {
                    data[j] = true;
                }
            }
        }

        /// <summary>
        /// Возвращает ограничивающий прямоугольник для области, помеченной TRUE.
        /// </summary>
        /// <param name="matrix">Матрица.</param>
        public static Rectangle GetLabelingBounds(this BinaryMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            // Bounds start inverted, at the far edges and at zero, so the first true cell narrows
            // both. The result counts both ends, e.g. xmin 3 and xmax 5 give width 3.
            int xmin = matrix.Width - 1;
            int xmax = 0;
            int ymin = matrix.Height - 1;
            int ymax = 0;

            bool[] data = matrix.Data;
            int idx = 0;
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    if (data[idx])
                    {
                        if (x < xmin)
                        {
                            xmin = x;
                        }

                        if (y < ymin)
                        {
                            ymin = y;
                        }

                        if (x > xmax)
                        {
                            xmax = x;
                        }

                        if (y > ymax)
                        {
                            ymax = y;
                        }
                    }

                    idx++;
                }
            }

            return new Rectangle(xmin, ymin, xmax - xmin + 1, ymax - ymin + 1);
        }

        public static void Markup(this BaseMatrix<byte> matrix, BinaryMatrix mask, byte maskedValue)
        {
            Verify.Argument.IsNotNull(mask, nameof(mask));
            Verify.Argument.IsTrue(matrix.Width == mask.Width && matrix.Height == mask.Height, nameof(mask));

            byte[] data = matrix.Data;
            bool[] maskData = mask.Data;
            // Mask and matrix have the same size, so one flat index addresses both. Every cell
            // where the mask is false receives maskedValue.
            for (int i = 0; i < maskData.Length; i++)
            {
                if (!maskData[i])
                {
                    data[i] = maskedValue;
                }
            }
        }

        /// <summary>
        /// Begin is the flat index of the opening run's first cell, and End is that of the closing
        /// run's first cell.
        /// </summary>
        private readonly struct Line
        {
            public readonly int Begin;
            public readonly int End;
            public Line(int begin, int end)
            {
                Begin = begin;
                End = end;
            }
        }
    }
}

/*
 * Resamples images and adjusts per-pixel coordinate maps. Rotate, CorrectDistortion and Affine
 * read each point stored in a TransformData grid, move it about a centre (by rotation, a radial
 * polynomial or an affine matrix) and write it into a new grid of the same size, so the input grid
 * is only read. The FastConvertSize family fills a destination from a grayscale byte Matrix or a
 * Color24 ColorMatrix by bilinear interpolation, mapping the first and last source pixels onto the
 * first and last destination pixels. Results go into another matrix, a [y,x] array or an [x,y]
 * array. The IImageMatrix overloads only check or switch on the runtime type and forward to the
 * typed overloads, and the class holds no state apart from the Precision constant.
 */
using System;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;

namespace Dalledor.IPL.Imaging
{
    using Math = System.Math;
    /// <summary>
    /// Класс с методами для пространственного преобразования изображений.
    /// </summary>
    public static class SpatialTransform
    {
        #region Константы

        /// <summary>
        /// Threshold on the fractional part of a mapped source coordinate. At or below it, the
        /// coordinate counts as lying on a source pixel, so the next row or column is neither read
        /// nor blended. For example, sx = 2.0004 uses pixel 2 alone. This also keeps the last row
        /// and column from reading one element past the edge when the mapping lands on wi or hi
        /// with rounding noise.
        /// </summary>
        private const double Precision = 0.001;

        #endregion

        #region Аффинные преобразования

        /// <summary>
        /// Поворачивает изображение на заданный угол в плоскости.
        /// </summary>
        /// <param name="transform">Исходное пространственное преобразование.</param>
        /// <param name="angle">Угол поворачивания изображения по часовой стрелке.</param>
        /// <returns>Итоговое пространственное преобразование.</returns>
        [CLSCompliant(false)]
        public static TransformData Rotate(TransformData transform, double angle)
        {
            // The centre is half the grid's width and height, such as (320, 240) for a 640×480
            // grid. It is not derived from the point values stored in the grid.
            return Rotate(transform, angle, new PointD(0.5 * transform.Width, 0.5 * transform.Height));
        }
        
        /// <summary>
        /// Поворачивает изображение на заданный угол в плоскости.
        /// </summary>
        /// <param name="transform">Исходное пространственное преобразование.</param>
        /// <param name="angle">Угол поворачивания изображения по часовой стрелке.</param>
        /// <param name="center">Центр, вокруг которого производится поворот.</param>
        /// <returns>Итоговое пространственное преобразование.</returns>
        [CLSCompliant(false)]
        public static TransformData Rotate(TransformData transform, double angle, PointD center)
        {
            Argument.IsNotNull(transform, "transform");
            // The output grid has the same dimensions as the input and is filled cell by cell, so
            // the caller's grid keeps its values.
            TransformData result = new TransformData(transform.Width, transform.Height);
            // The sine and cosine are computed once outside the loops. Math.Sin takes radians.
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            for (int y = 0; y < transform.Height; y++)
            {
                for (int x = 0; x < transform.Width; x++)
                {
                    TransformData.Point pt = transform[x, y];
                    double ptX = pt.X - center.X;
                    double ptY = pt.Y - center.Y;
                    // Rotates the offset from the centre with the matrix [cos sin; −sin cos]. With
                    // angle = π/2 (sin 1, cos 0), an offset of (1, 0) becomes (0, −1) and (0, 1)
                    // becomes (1, 0).
                    double sx = cos * ptX + sin * ptY;
                    double sy = -sin * ptX + cos * ptY;
                    // Adds the centre back, so a point lying exactly on the centre maps to itself
                    // for any angle.
                    result[x, y] = new TransformData.Point(sx + center.X, sy + center.Y);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Корректирует дисторсию.
        /// </summary>
        /// <param name="transform">Исходное пространственное преобразование.</param>
        /// <param name="k1">Коэффициент квадратичной корректировки.</param>
        /// <param name="k2">Коэффициент кубической корректировки.</param>
        /// <returns>Итоговое пространственное преобразование.</returns>
        [CLSCompliant(false)]
        public static TransformData CorrectDistortion(TransformData transform, double k1, double k2)
        {
            Argument.IsNotNull(transform, "transform");
            TransformData result = new TransformData(transform.Width, transform.Height);
            // The distortion centre is fixed at the grid midpoint. There is no centre parameter,
            // unlike Rotate and Affine.
            double px = 0.5 * transform.Width, py = 0.5 * transform.Height;
            for (int y = 0; y < transform.Height; y++)
            {
                for (int x = 0; x < transform.Width; x++)
                {
                    TransformData.Point pt = transform[x, y];
                    double ptX = pt.X - px;
                    double ptY = pt.Y - py;
                    // The squared radius is measured in the same units as the stored points, so
                    // the useful size of k1 and k2 depends on image size. A radius of 100 gives r2
                    // = 10 000.
                    double r2 = ptX * ptX + ptY * ptY;
                    // The radial scale factor is 1 + k1·r² + k2·r⁴. For a point 10 units right of
                    // the centre with k1 = 0.001 and k2 = 0, r2 = 100 and k = 1.1, so the point
                    // moves to 11 units. With k1 = k2 = 0, every point stays where it is.
                    double k = 1 + k1 * r2 + k2 * r2 * r2;
                    // Both offset components are scaled by the same k, so points only move along
                    // the line through the centre.
                    result[x, y] = new TransformData.Point(ptX * k + px, ptY * k + py);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Корректирует пространственное преобразование заданной аффинной матрицей.
        /// </summary>
        /// <param name="transform">Исходное пространственное преобразование.</param>
        /// <param name="affineMatrix">Аффинная матрица, используемая для корректировки.</param>
        /// <param name="center">Центр искажения.</param>
        /// <returns>Итоговое пространственное преобразование.</returns>
        [CLSCompliant(false)]
        public static TransformData Affine(TransformData transform, AffineMatrix affineMatrix, PointD center)
        {
            Argument.IsNotNull(transform, "transform");
            Argument.IsNotNull(affineMatrix, "affineMatrix");
            TransformData result = new TransformData(transform.Width, transform.Height);
            // The loops run column by column, unlike Rotate. Each cell is computed only from its
            // own input point, so the order does not change the result.
            for (int x = 0; x < transform.Width; x++)
            {
                for (int y = 0; y < transform.Height; y++)
                {
                    TransformData.Point pt = transform[x, y];
                    double deltax = pt.X - center.X;
                    double deltay = pt.Y - center.Y;
                    // The matrix is applied as the row vector [dx dy 1] times the matrix, and row
                    // 2 holds the translation. With an identity 2×2 block and [2,0] = 5, every
                    // point moves 5 units along x.
                    double sx = affineMatrix[0, 0] * deltax + affineMatrix[1, 0] * deltay + affineMatrix[2, 0];
                    double sy = affineMatrix[0, 1] * deltax + affineMatrix[1, 1] * deltay + affineMatrix[2, 1];
                    // The centre is added back after the matrix, so the linear part acts around
                    // the centre while row 2 shifts points in absolute terms.
                    result[x, y] = new TransformData.Point(sx + center.X, sy + center.Y);
                }
            }
            return result;
        }

        #endregion

        #region Изменение размеров

        /// <summary>
        /// Быстрое изменение размера изображения.
        /// </summary>
        /// <param name="source">Исходное изображение.</param>
        /// <param name="dest">Результирующее изображение.</param>
        public static void FastConvertSize(IImageMatrix source, IImageMatrix dest)
        {
            Argument.IsNotNull(source, "source");
            Argument.IsNotNull(dest, "dest");
            // An exact runtime type match is required. Two objects whose types differ, even
            // through inheritance, are rejected before any pixel is touched.
            if (source.GetType() != dest.GetType())
            {
                throw new ArgumentException("source and dest are different types.", "source");
            }
            // Because both types are known to be equal at this point, the `as` cast on dest yields
            // a non-null typed matrix whenever the source pattern matches.
            switch (source)
            {
                case Matrix _:
                    FastConvertSize((Matrix)source, dest as Matrix);
                    break;
                case ColorMatrix _:
                    FastConvertSize((ColorMatrix)source, dest as ColorMatrix);
                    break;
                default:
                    // Reached when both arguments share a type that is neither Matrix nor
                    // ColorMatrix.
                    throw new ArgumentException("Unsupported matrix type.");
            }
        }

        /// <summary>
        /// Быстрое изменение размера матрицы уровней серого.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSize(Matrix source, Matrix dest)
        {
            Argument.IsNotNull(source, "source");
            Argument.IsNotNull(dest, "dest");
            // An empty source is rejected, because every destination pixel reads at least
            // sdata[xsa].
            Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");
            // An empty destination has nothing to fill, so the method returns without touching
            // either buffer.
            if (dest.Width == 0 || dest.Height == 0)
            {
                return;
            }
            // Equal sizes give scale factors of exactly 1 and integer coordinates, so a direct
            // copy produces the same pixels without the per-pixel arithmetic.
            if (source.Width == dest.Width && source.Height == dest.Height)
            {
                source.CopyTo(dest);
                return;
            }
            int sw = source.Width, sh = source.Height;
            int dw = dest.Width, dh = dest.Height;
            // wi and hi are the last source column and row indices. The mapping sends destination
            // index dw−1 onto wi.
            int wi = sw - 1, hi = sh - 1;
            double wd = dw - 1, hd = dh - 1;
            byte[] sdata = source.Data, ddata = dest.Data;
            // The scale factors map the corners onto each other. With sw = 4 and dw = 7, xcf = 3/6
            // = 0.5, so x = 3 samples source column 1.5. A one-pixel-wide destination would divide
            // by zero, so xcf becomes 0 and every column samples source column 0.
            double xcf = dw == 1 ? 0 : wi / wd, ycf = dh == 1 ? 0 : hi / hd;
            // The write pointer advances one element per pixel, so dest.Data is filled as
            // consecutive rows of dw elements.
            int ptr = 0;
            for (int y = 0; y < dh; y++)
            {
                // sy is the fractional source row. ysa is its whole part, and fy0 and fy1 are the
                // weights of rows ysa and ysa+1, which sum to 1.
                double sy = ycf * y;
                int ysa = (int) sy;
                double fy1 = sy - ysa;
                double fy0 = 1 - fy1;
                // Row ysa+1 is read only when the fraction exceeds Precision. On the last
                // destination row sy equals hi, so no row below the image is read.
                if (sy - ysa > Precision)
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        // The flat source index is column + row·sw, with rows stored one after
                        // another at stride sw.
                        int xsa = (int) sx + ysa * sw;
                        double f0 = sdata[xsa], f1 = sdata[xsa + sw];
                        // Blends the two source rows in column xsa. With fy1 = 0.25, values 100
                        // and 200 give n0 = 125.
                        double n0 = f0 * fy0 + f1 * fy1;
                        // As with the rows, column xsa+1 is read only when the fractional column
                        // exceeds Precision, which protects the last column.
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            double f00 = sdata[xsa + 1], f01 = sdata[xsa + 1 + sw];
                            double n1 = f00 * fy0 + f01 * fy1;
                            // Blends the two column results with horizontal weights. The byte cast
                            // drops the fraction, so 127.9 becomes 127. Because the weights sum to
                            // 1, the value stays within 0 to 255.
                            ddata[ptr] = (byte) (n0 * fx0 + n1 * fx1);
                        }
                        else
                        {
                            // The column falls on a source pixel, so only the vertical blend is
                            // stored.
                            ddata[ptr] = (byte) n0;
                        }
                        ++ptr;
                    }
                }
                else
                {
                    // The row falls on a source pixel, so this path reads a single row and blends
                    // horizontally only.
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        double f0 = sdata[xsa];
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            double f00 = sdata[xsa + 1];
                            // A horizontal blend of two neighbours in one row. With fx1 = 0.5,
                            // values 10 and 20 give 15.
                            ddata[ptr] = (byte) (f0 * fx0 + f00 * fx1);
                        }
                        else
                        {
                            // Both coordinates fall on source pixels, so the source byte is copied
                            // unchanged.
                            ddata[ptr] = (byte) f0;
                        }
                        ++ptr;
                    }
                }
            }
        }
        
        /// <summary>
        /// Быстрое изменение размера матрицы RGB-цветов.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSize(ColorMatrix source, ColorMatrix dest)
        {
            Argument.IsNotNull(source, "source");
            Argument.IsNotNull(dest, "dest");
            Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");
            if (dest.Width == 0 || dest.Height == 0)
            {
                return;
            }
            if (source.Width == dest.Width && source.Height == dest.Height)
            {
                source.CopyTo(dest);
                return;
            }
            int sw = source.Width, sh = source.Height;
            int dw = dest.Width, dh = dest.Height;
            int wi = sw - 1, hi = sh - 1;
            double wd = dw - 1, hd = dh - 1;
            // The colour version follows the same mapping and branching as the byte version, with
            // each of R, G and B interpolated separately.
            Color24[] sdata = source.Data, ddata = dest.Data;
            double xcf = dw == 1 ? 0 : wi / wd, ycf = dh == 1 ? 0 : hi / hd;
            int ptr = 0;
            for (int y = 0; y < dh; y++)
            {
                double sy = ycf * y;
                int ysa = (int) sy;
                double fy1 = sy - ysa;
                double fy0 = 1 - fy1;
                if (sy - ysa > Precision)
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        Color24 f0 = sdata[xsa], f1 = sdata[xsa + sw];
                        // The vertical blend is computed per channel and kept as a double until
                        // the final store.
                        double n0R = f0.R * fy0 + f1.R * fy1;
                        double n0G = f0.G * fy0 + f1.G * fy1;
                        double n0B = f0.B * fy0 + f1.B * fy1;
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            Color24 f00 = sdata[xsa + 1], f01 = sdata[xsa + 1 + sw];
                            double n1R = f00.R * fy0 + f01.R * fy1;
                            double n1G = f00.G * fy0 + f01.G * fy1;
                            double n1B = f00.B * fy0 + f01.B * fy1;
                            // Only R, G and B are assigned in the interpolated paths. Each channel
                            // is truncated to a byte separately.
                            ddata[ptr].R = (byte) (n0R * fx0 + n1R * fx1);
                            ddata[ptr].G = (byte) (n0G * fx0 + n1G * fx1);
                            ddata[ptr].B = (byte) (n0B * fx0 + n1B * fx1);
                        }
                        else
                        {
                            // The column is exact, so each channel of the vertical blend is
                            // truncated and stored.
                            ddata[ptr].R = (byte) n0R;
                            ddata[ptr].G = (byte) n0G;
                            ddata[ptr].B = (byte) n0B;
                        }
                        ++ptr;
                    }
                }
                else
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        Color24 f0 = sdata[xsa];
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            Color24 f00 = sdata[xsa + 1];
                            ddata[ptr].R = (byte) (f0.R * fx0 + f00.R * fx1);
                            ddata[ptr].G = (byte) (f0.G * fx0 + f00.G * fx1);
                            ddata[ptr].B = (byte) (f0.B * fx0 + f00.B * fx1);
                        }
                        else
                        {
                            // On an exact source pixel, the whole Color24 value is copied instead
                            // of being written channel by channel.
                            ddata[ptr] = f0;
                        }
                        ++ptr;
                    }
                }
            }
        }
        
        /// <summary>
        /// Быстрое изменение размера матрицы уровней серого.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeYX(Matrix source, double[,] dest)
        {
            Argument.IsNotNull(source, "source");
            Argument.IsNotNull(dest, "dest");
            Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");
            // The destination is indexed [row, column], so its width is dimension 1 and its height
            // is dimension 0. There is no equal-size shortcut here; every element is computed.
            int sw = source.Width, sh = source.Height, dw = dest.GetLength(1), dh = dest.GetLength(0);
            if (dw == 0 || dh == 0)
            {
                return;
            }
            int wi = sw - 1, hi = sh - 1;
            double wd = dw - 1, hd = dh - 1;
            byte[] sdata = source.Data;
            double[,] ddata = dest;
            double xcf = dw == 1 ? 0 : wi / wd, ycf = dh == 1 ? 0 : hi / hd;
            for (int y = 0; y < dh; y++)
            {
                double sy = ycf * y;
                int ysa = (int) sy;
                double fy1 = sy - ysa;
                double fy0 = 1 - fy1;
                if (sy - ysa > Precision)
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        double f0 = sdata[xsa], f1 = sdata[xsa + sw];
                        double n0 = f0 * fy0 + f1 * fy1;
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            double f00 = sdata[xsa + 1], f01 = sdata[xsa + 1 + sw];
                            double n1 = f00 * fy0 + f01 * fy1;
                            // The result stays a double with no truncation, so the fractional
                            // parts of the blend survive in the output.
                            ddata[y, x] = n0 * fx0 + n1 * fx1;
                        }
                        else
                        {
                            ddata[y, x] = n0;
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        double f0 = sdata[xsa];
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            double f00 = sdata[xsa + 1];
                            ddata[y, x] = f0 * fx0 + f00 * fx1;
                        }
                        else
                        {
                            // f0 already holds a byte value, so this stores the source level
                            // unchanged.
                            ddata[y, x] = (byte) f0;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Быстрое изменение размера матрицы RGB-цветов.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeYX(ColorMatrix source, Color24[,] dest)
        {
            Argument.IsNotNull(source, "source");
            Argument.IsNotNull(dest, "dest");
            Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");
            // Uses the same [row, column] layout as the grayscale [y,x] overload: width from
            // dimension 1, height from dimension 0.
            int sw = source.Width, sh = source.Height, dw = dest.GetLength(1), dh = dest.GetLength(0);
            if (dw == 0 || dh == 0)
            {
                return;
            }
            int wi = sw - 1, hi = sh - 1;
            double wd = dw - 1, hd = dh - 1;
            Color24[] sdata = source.Data;
            Color24[,] ddata = dest;
            double xcf = dw == 1 ? 0 : wi / wd, ycf = dh == 1 ? 0 : hi / hd;
            for (int y = 0; y < dh; y++)
            {
                double sy = ycf * y;
                int ysa = (int) sy;
                double fy1 = sy - ysa;
                double fy0 = 1 - fy1;
                if (sy - ysa > Precision)
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        Color24 f0 = sdata[xsa], f1 = sdata[xsa + sw];
                        double n0R = f0.R * fy0 + f1.R * fy1;
                        double n0G = f0.G * fy0 + f1.G * fy1;
                        double n0B = f0.B * fy0 + f1.B * fy1;
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            Color24 f00 = sdata[xsa + 1], f01 = sdata[xsa + 1 + sw];
                            double n1R = f00.R * fy0 + f01.R * fy1;
                            double n1G = f00.G * fy0 + f01.G * fy1;
                            double n1B = f00.B * fy0 + f01.B * fy1;
                            // Each channel is truncated to a byte separately, as in the
                            // ColorMatrix-to-ColorMatrix overload.
                            ddata[y, x].R = (byte) (n0R * fx0 + n1R * fx1);
                            ddata[y, x].G = (byte) (n0G * fx0 + n1G * fx1);
                            ddata[y, x].B = (byte) (n0B * fx0 + n1B * fx1);
                        }
                        else
                        {
                            ddata[y, x].R = (byte) n0R;
                            ddata[y, x].G = (byte) n0G;
                            ddata[y, x].B = (byte) n0B;
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        Color24 f0 = sdata[xsa];
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            Color24 f00 = sdata[xsa + 1];
                            ddata[y, x].R = (byte) (f0.R * fx0 + f00.R * fx1);
                            ddata[y, x].G = (byte) (f0.G * fx0 + f00.G * fx1);
                            ddata[y, x].B = (byte) (f0.B * fx0 + f00.B * fx1);
                        }
                        else
                        {
                            // An exact source pixel copies the whole Color24 value.
                            ddata[y, x] = f0;
                        }
                    }
                }
            }
        }
        

        /// <summary>
        /// Быстрое изменение размера изображения.
        /// </summary>
        /// <param name="source">Исходное изображение.</param>
        /// <param name="dest">Результирующее изображение.</param>
        public static void FastConvertSizeXY(IImageMatrix source, object[,] dest)
        {
            // Dispatches on the runtime type of source, then fills a typed temporary array of the
            // same shape as dest and boxes its elements into dest.
            switch (source)
            {
                case Matrix _:
                    // The temporary has dest's dimensions, so the XY overload reads its width from
                    // dimension 0 and its height from dimension 1 of dest.
                    double[,] values = new double[dest.GetLength(0), dest.GetLength(1)];
                    FastConvertSizeXY((Matrix)source, values);
                    // Each double is boxed into dest, so the caller receives double values in the
                    // grayscale case.
                    CopyValues(values, dest);
                    break;
                case ColorMatrix _:
                    Color24[,] colors = new Color24[dest.GetLength(0), dest.GetLength(1)];
                    FastConvertSizeXY((ColorMatrix)source, colors);
                    CopyValues(colors, dest);
                    break;
                default:
                    // Thrown for any source that is neither a Matrix nor a ColorMatrix, before
                    // dest is written.
                    throw new Exception("Неподдерживаемый тип матриц.");
            }
        }

        /// <summary>
        /// Copies element by element into an object array, boxing each value. The index ranges come
        /// from values, so dest must be at least as large in both dimensions.
        /// </summary>
        private static void CopyValues<T>(T[,] values, object[,] dest)
        {
            for (int x = 0; x < values.GetLength(0); x++)
            {
                for (int y = 0; y < values.GetLength(1); y++)
                {
                    // Keeps the same [first, second] index on both sides, so the layout of values
                    // is preserved in dest.
                    dest[x, y] = values[x, y];
                }
            }
        }

        /// <summary>
        /// Быстрое изменение размера матрицы уровней серого.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeXY(Matrix source, double[,] dest)
        {
            Argument.IsNotNull(source, "source");
            Argument.IsNotNull(dest, "dest");
            Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");
            // The destination is indexed [column, row], so its width is dimension 0 and its height
            // is dimension 1. This is the transpose of the YX overloads.
            int sw = source.Width, sh = source.Height, dw = dest.GetLength(0), dh = dest.GetLength(1);
            if (dw == 0 || dh == 0)
            {
                return;
            }
            int wi = sw - 1, hi = sh - 1;
            double wd = dw - 1, hd = dh - 1;
            byte[] sdata = source.Data;
            double[,] ddata = dest;
            double xcf = dw == 1 ? 0 : wi / wd, ycf = dh == 1 ? 0 : hi / hd;
            for (int y = 0; y < dh; y++)
            {
                double sy = ycf * y;
                int ysa = (int) sy;
                double fy1 = sy - ysa;
                double fy0 = 1 - fy1;
                if (sy - ysa > Precision)
                {                    
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        double f0 = sdata[xsa], f1 = sdata[xsa + sw];
                        double n0 = f0 * fy0 + f1 * fy1;
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            double f00 = sdata[xsa + 1], f01 = sdata[xsa + 1 + sw];
                            double n1 = f00 * fy0 + f01 * fy1;
                            // Stores the unrounded double at [x, y], with the column first.
                            ddata[x, y] = n0 * fx0 + n1 * fx1;
                        }
                        else
                        {
                            ddata[x, y] = n0;
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        double f0 = sdata[xsa];
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            double f00 = sdata[xsa + 1];
                            ddata[x, y] = f0 * fx0 + f00 * fx1;
                        }
                        else
                        {
                            // An exact source pixel is stored as its byte level widened to double.
                            ddata[x, y] = f0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Быстрое изменение размера матрицы RGB-цветов.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeXY(ColorMatrix source, Color24[,] dest)
        {
            Argument.IsNotNull(source, "source");
            Argument.IsNotNull(dest, "dest");
            Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");
            // Uses the same [column, row] layout as the grayscale XY overload.
            int sw = source.Width, sh = source.Height, dw = dest.GetLength(0), dh = dest.GetLength(1);
            if (dw == 0 || dh == 0)
            {
                return;
            }
            int wi = sw - 1, hi = sh - 1;
            double wd = dw - 1, hd = dh - 1;
            Color24[] sdata = source.Data;
            Color24[,] ddata = dest;
            double xcf = dw == 1 ? 0 : wi / wd, ycf = dh == 1 ? 0 : hi / hd;
            for (int y = 0; y < dh; y++)
            {
                double sy = ycf * y;
                int ysa = (int) sy;
                double fy1 = sy - ysa;
                double fy0 = 1 - fy1;
                if (sy - ysa > Precision)
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        Color24 f0 = sdata[xsa], f1 = sdata[xsa + sw];
                        double n0R = (byte) (f0.R * fy0 + f1.R * fy1);
                        double n0G = (byte) (f0.G * fy0 + f1.G * fy1);
                        double n0B = (byte) (f0.B * fy0 + f1.B * fy1);
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            Color24 f00 = sdata[xsa + 1], f01 = sdata[xsa + 1 + sw];
                            double n1R = f00.R * fy0 + f01.R * fy1;
                            double n1G = f00.G * fy0 + f01.G * fy1;
                            double n1B = f00.B * fy0 + f01.B * fy1;
                            // The horizontal blend is stored per channel at [x, y], with each
                            // channel truncated to a byte.
                            ddata[x, y].R = (byte) (n0R * fx0 + n1R * fx1);
                            ddata[x, y].G = (byte) (n0G * fx0 + n1G * fx1);
                            ddata[x, y].B = (byte) (n0B * fx0 + n1B * fx1);
                        }
                        else
                        {
                            ddata[x, y].R = (byte) n0R;
                            ddata[x, y].G = (byte) n0G;
                            ddata[x, y].B = (byte) n0B;
                        }
                    }
                }
                else
                {
                    for (int x = 0; x < dw; x++)
                    {
                        double sx = xcf * x;
                        int xsa = (int) sx + ysa * sw;
                        Color24 f0 = sdata[xsa];
                        if (sx - (int) sx > Precision)
                        {
                            double fx1 = sx - (int) sx;
                            double fx0 = 1 - fx1;
                            Color24 f00 = sdata[xsa + 1];
                            ddata[x, y].R = (byte) (f0.R * fx0 + f00.R * fx1);
                            ddata[x, y].G = (byte) (f0.G * fx0 + f00.G * fx1);
                            ddata[x, y].B = (byte) (f0.B * fx0 + f00.B * fx1);
                        }
                        else
                        {
                            // An exact source pixel copies the whole Color24 value into the [x, y]
                            // cell.
                            ddata[x, y] = f0;
                        }
                    }
                }
            }
        }

        #endregion
    }
}

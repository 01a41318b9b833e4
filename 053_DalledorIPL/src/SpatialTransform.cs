/*
 * Builds coordinate maps for geometric warps, resizes grayscale and colour matrices by bilinear
 * interpolation, and crops matrices. Rotate, CorrectDistortion and Affine read a TransformData,
 * which is a grid of points. Each returns a new grid of the same size in which every stored point
 * is moved relative to a centre, and the input grid is only read, so these warps can be chained.
 * The resize methods write into a destination that the caller allocates and take the target size
 * from it. They share PRECISION, the smallest fractional offset that counts as lying between
 * source pixels. The IImageMatrix and object[,] overloads only pick the typed overload by runtime
 * type.
 */
using System;
using System.Drawing;
using Dalledor.Imaging;

namespace Dalledor.IPL
{
    using Math = System.Math;
    /// <summary>
    /// Статический класс, содержащий методы пространственных преобразований изображений.
    /// </summary>
    public static class SpatialTransform
    {
        /// <summary>
        /// Точность вычислений.
        /// </summary>
        private const double PRECISION = 0.001;

        /// <summary>
        /// Поворот изображения.
        /// </summary>
        /// <param name="transform">Исходные данные преобразования.</param>
        /// <param name="angle">Угол поворота в радианах.</param>
        public static TransformData Rotate(TransformData transform, double angle)
        {
            // The default pivot is the geometric centre, half the width and half the height as
            // doubles. For a 640x480 map it is (320.0, 240.0), which can fall between pixels.
            return Rotate(transform, angle, transform.Width / 2.0, transform.Height / 2.0);
        }

        /// <summary>
        /// Поворот изображения.
        /// </summary>
        /// <param name="transform">Исходные данные преобразования.</param>
        /// <param name="angle">Угол поворота в рандианах.</param>
        /// <param name="centerX">Координата в исходном изображении, относительно которой будет вращаться изображение.</param>
        /// <param name="centerY">Координата в исходном изображении, относительно которой будет вращаться изображение.</param>
        public static TransformData Rotate(TransformData transform, double angle, double centerX, double centerY)
        {
            Verify.Argument.IsNotNull(transform, "transform");

            // The result is a fresh map of the same size. Each cell gets the rotated position of
            // the point stored in the same cell of the input.
            TransformData result = new TransformData(transform.Width, transform.Height);
            // Sine and cosine are computed once, outside the loops, because the angle is the same
            // for every point.
            double sin = Math.Sin(angle);
            double cos = Math.Cos(angle);
            for (int iy = 0; iy < transform.Height; iy++)
            {
                for (int ix = 0; ix < transform.Width; ix++)
                {
                    // The offset is taken from the point stored in the cell, not from ix and iy.
                    // This is what lets a map that has already been transformed be rotated again.
                    double deltaX = transform[ix, iy].X - centerX;
                    double deltaY = transform[ix, iy].Y - centerY;
                    // This is a 2D rotation of the offset. With angle π/2 (sin 1, cos 0), an
                    // offset of (1, 0) becomes (0, -1) and an offset of (0, 1) becomes (1, 0).
                    double rx = cos * deltaX + sin * deltaY;
                    double ry = -sin * deltaX + cos * deltaY;
                    // Adding the centre back turns the rotated offset into absolute coordinates.
                    // The centre itself maps to itself for any angle.
                    result[ix, iy] = new TransformData.Point(rx + centerX, ry + centerY);
                }
            }

            return result;
        }

        /// <summary>
        /// Корректировка дисторсии изображения.
        /// </summary>
        /// <param name="transform">Исходные данные преобразования.</param>
        /// <param name="k1">Коффициент для вычисления дисторсии.</param>
        /// <param name="k2">Коффициент для вычисления дисторсии.</param>
        public static TransformData CorrectDistortion(TransformData transform, double k1, double k2)
        {
            Verify.Argument.IsNotNull(transform, "transform");

            TransformData result = new TransformData(transform.Width, transform.Height);
            // The distortion centre is always the geometric centre of the map, because this method
            // has no centre parameter.
            double centerX = transform.Width / 2.0;
            double centerY = transform.Height / 2.0;
            for (int iy = 0; iy < transform.Height; iy++)
            {
                for (int ix = 0; ix < transform.Width; ix++)
                {
                    // As in Rotate, the offsets come from the stored points, so distortion can be
                    // applied on top of an earlier transform.
                    double deltaX = transform[ix, iy].X - centerX;
                    double deltaY = transform[ix, iy].Y - centerY;
                    // r is the squared distance from the centre, not the distance. So k1 scales
                    // the square of the distance and k2 its fourth power.
                    double r = deltaX * deltaX + deltaY * deltaY;
                    // Worked example: in a 100x100 map, the point (60, 50) has offset (10, 0) and
                    // r = 100. With k1 = 0.0001 and k2 = 0 the factor is 1.01, so the point moves
                    // to (60.1, 50). At the centre r is 0 and the point stays where it is. With
                    // both coefficients zero, the map comes back unchanged.
                    double k = 1.0 + k1 * r + k2 * r * r;
                    // Both axes are scaled by the same factor, so each point moves only along the
                    // line through the centre.
                    result[ix, iy] = new TransformData.Point(deltaX * k + centerX, deltaY * k + centerY);
                }
            }

            return result;
        }

        /// <summary>
        /// Преобазование матрицы в заданный формат.
        /// </summary>
        /// <param name="transform">Исходные данные преобразования.</param>
        /// <param name="affineMatrix">Аффинная матрица для рассчета преобразования.</param>
        public static TransformData Affine(TransformData transform, AffineMatrix affineMatrix, double centerX, double centerY)
        {
            Verify.Argument.IsNotNull(transform, "transform");
            Verify.Argument.IsNotNull(affineMatrix, "affineMatrix");

            // As in Rotate, the output is a new map of the input size and the input points are
            // only read.
            TransformData result = new TransformData(transform.Width, transform.Height);
            // Columns form the outer loop here, unlike the other methods. Each cell is computed on
            // its own, so the loop order does not change the result.
            for (int ix = 0; ix < transform.Width; ix++)
            {
                for (int iy = 0; iy < transform.Height; iy++)
                {
                    double deltaX = transform[ix, iy].X - centerX;
                    double deltaY = transform[ix, iy].Y - centerY;
                    // The new x uses the [n, 0] entries: [0, 0] multiplies the x offset, [1, 0]
                    // the y offset, and [2, 0] is added as a translation. The new y uses the [n,
                    // 1] entries in the same way. So an identity linear part with zero translation
                    // returns the points unchanged.
                    double rx = affineMatrix[0, 0] * deltaX + affineMatrix[1, 0] * deltaY + affineMatrix[2, 0];
                    double ry = affineMatrix[0, 1] * deltaX + affineMatrix[1, 1] * deltaY + affineMatrix[2, 1];
                    // The centre is added back after the linear part and the translation. So
                    // centerX and centerY set only the pivot of rotation, scaling or shear, not
                    // the size of the translation.
                    result[ix, iy] = new TransformData.Point(rx + centerX, ry + centerY);
                }
            }

            return result;
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSize(Matrix source, Matrix dest)
        {
            Verify.Argument.IsNotNull(source, "source");
            Verify.Argument.IsNotNull(dest, "dest");
            // An empty source is rejected because the interpolation always reads at least the
            // source element at index 0.
            Verify.Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");

            // An empty destination is left untouched and does not count as an error.
            if (dest.Width == 0 || dest.Height == 0)
            {
                return;
            }

            // Equal sizes take a plain copy. With a rate of 1 the loops would give the same
            // values, because every sample would land exactly on a source pixel.
            if (source.Width == dest.Width && source.Height == dest.Height)
            {
                source.CopyTo(dest);
                return;
            }

            int widthS = source.Width;
            int heightS = source.Height;
            int widthD = dest.Width;
            int heightD = dest.Height;
            // Both buffers are used directly as row-major arrays: the source is indexed as y *
            // width + x, and the destination is filled through the running pointer ptrD.
            byte[] dataS = source.Data;
            byte[] dataD = dest.Data;

            // The scale is corner-aligned, so the first and last destination columns map to the
            // first and last source columns. For a source 3 wide and a destination 5 wide, the
            // rate is 2 / 4 = 0.5, and destination columns 0..4 sample source x = 0, 0.5, 1, 1.5,
            // 2. A destination 1 wide gets rate 0, which avoids a division by zero and samples
            // only column 0.
            double rate_x_S_D = widthD == 1 ? 0 : (double)(widthS - 1) / (double)(widthD - 1);
            double rate_y_S_D = heightD == 1 ? 0 : (double)(heightS - 1) / (double)(heightD - 1);

            // ptrD moves one step per written element in row order, so it must stay in step with
            // the two loops. Every branch below ends with ptrD++.
            int ptrD = 0;
            for (int iyD = 0; iyD < heightD; iyD++)
            {
                // yS is the fractional source row for this destination row, iyS is its integer
                // part, and dy is the weight of the row below. yS is never negative, so the cast
                // truncates the same way as floor.
                double yS = rate_y_S_D * iyD;
                int iyS = (int)yS;
                double dy = yS - iyS;

                // The row below is blended in and read only when the fraction is above PRECISION.
                // On the last destination row, yS equals heightS - 1 up to rounding. If rounding
                // lands just below, iyS is heightS - 2 and the row below is the last row.
                // Otherwise the fraction is below PRECISION and only one row is read, so no read
                // goes past the source.
                if ((yS - iyS) > PRECISION)
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;

                        // s1 and s2 are the pixels in this column on the two neighbouring rows,
                        // and s3 is their vertical blend. For example, s1 = 10, s2 = 30 and dy =
                        // 0.25 give s3 = 15.
                        double s1 = dataS[index];
                        double s2 = dataS[index + widthS];
                        double s3 = s1 + dy * (s2 - s1);

                        // The same PRECISION test guards the read of the next column. By the same
                        // argument as for rows, the last destination column never reads past the
                        // end of the row.
                        if ((xS - ixS) > PRECISION)
                        {
                            // p3 is the vertical blend of the right-hand column. Blending s3 and
                            // p3 by the x fraction completes bilinear interpolation over the four
                            // surrounding pixels.
                            double p1 = dataS[index + 1];
                            double p2 = dataS[index + 1 + widthS];
                            double p3 = p1 + dy * (p2 - p1);

                            // The byte cast truncates, so 15.9 is stored as 15. The value stays
                            // within 0..255 because it is a weighted average of bytes.
                            dataD[ptrD] = (byte)(s3 + (xS - ixS) * (p3 - s3));
                        }
                        else
                        {
                            dataD[ptrD] = (byte)s3;
                        }

                        ptrD++;
                    }
                }
                else
                {
                    // This destination row falls on a source row, so only horizontal interpolation
                    // between two pixels of that row is needed, and the row below is never read.
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;
                        byte s = dataS[index];
                        if ((xS - ixS) > PRECISION)
                        {
                            byte p = dataS[index + 1];
                            // Worked example for a 3-wide source and a 5-wide destination: at ixD
                            // = 1, xS = 0.5, so s = 100 and p = 200 give a stored value of 150.
                            dataD[ptrD] = (byte)(s + (xS - ixS) * (p - s));
                        }
                        else
                        {
                            dataD[ptrD] = s;
                        }

                        ptrD++;
                    }
                }
            }
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSize(IImageMatrix source, IImageMatrix dest)
        {
            Verify.Argument.IsNotNull(source, "source");
            Verify.Argument.IsNotNull(dest, "dest");

            // This compares exact runtime types, not an `is` test, so two matrices of different
            // but related types are also rejected.
            if (source.GetType() != dest.GetType())
            {
                throw new ArgumentException("Форматы матриц не сопадают.");
            }

            // Because dest has the same runtime type, testing only the source is enough, and both
            // casts succeed.
            if (source is Matrix)
            {
                FastConvertSize((Matrix)source, (Matrix)dest);
            }
            else if (source is ColorMatrix)
            {
                FastConvertSize((ColorMatrix)source, (ColorMatrix)dest);
            }
            else
            {
                // Any other IImageMatrix implementation is rejected instead of resized.
                throw new ArgumentException("Неподдерживаемый тип матриц.");
            }
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSize(ColorMatrix source, ColorMatrix dest)
        {
            // The colour overload follows the grayscale steps: empty checks, the equal-size copy,
            // the corner-aligned rates and the PRECISION tests. It applies them to the R, G and B
            // channels of each Color24 separately.
            Verify.Argument.IsNotNull(source, "source");
            Verify.Argument.IsNotNull(dest, "dest");
            Verify.Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");

            if (dest.Width == 0 || dest.Height == 0)
            {
                return;
            }

            if (source.Width == dest.Width && source.Height == dest.Height)
            {
                source.CopyTo(dest);
                return;
            }

            int widthS = source.Width;
            int heightS = source.Height;
            int widthD = dest.Width;
            int heightD = dest.Height;
            var dataS = source.Data;
            var dataD = dest.Data;

            double rate_x_S_D = widthD == 1 ? 0 : (double)(widthS - 1) / (double)(widthD - 1);
            double rate_y_S_D = heightD == 1 ? 0 : (double)(heightS - 1) / (double)(heightD - 1);

            int ptrD = 0;
            for (int iyD = 0; iyD < heightD; iyD++)
            {
                double yS = rate_y_S_D * iyD;
                int iyS = (int)yS;
                double dy = yS - iyS;

                if ((yS - iyS) > PRECISION)
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;

                        Color24 s1 = dataS[index];
                        Color24 s2 = dataS[index + widthS];
                        // Each channel is blended vertically on its own and kept as a double, so
                        // it is truncated to byte only once, after the horizontal step.
                        double sr = s1.R + dy * (s2.R - s1.R);
                        double sg = s1.G + dy * (s2.G - s1.G);
                        double sb = s1.B + dy * (s2.B - s1.B);

                        if ((xS - ixS) > PRECISION)
                        {
                            Color24 p1 = dataS[index + 1];
                            Color24 p2 = dataS[index + 1 + widthS];
                            double pr = p1.R + dy * (p2.R - p1.R);
                            double pg = p1.G + dy * (p2.G - p1.G);
                            double pb = p1.B + dy * (p2.B - p1.B);

                            // The destination element is written channel by channel, in place, at
                            // the running pointer.
                            dataD[ptrD].R = (byte)(sr + (xS - ixS) * (pr - sr));
                            dataD[ptrD].G = (byte)(sg + (xS - ixS) * (pg - sg));
                            dataD[ptrD].B = (byte)(sb + (xS - ixS) * (pb - sb));
                        }
                        else
                        {
                            dataD[ptrD].R = (byte)sr;
                            dataD[ptrD].G = (byte)sg;
                            dataD[ptrD].B = (byte)sb;
                        }

                        ptrD++;
                    }
                }
                else
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;
                        Color24 s = dataS[index];
                        if ((xS - ixS) > PRECISION)
                        {
                            Color24 p1 = dataS[index + 1];
                            dataD[ptrD].R = (byte)(s.R + (xS - ixS) * (p1.R - s.R));
                            dataD[ptrD].G = (byte)(s.G + (xS - ixS) * (p1.G - s.G));
                            dataD[ptrD].B = (byte)(s.B + (xS - ixS) * (p1.B - s.B));
                        }
                        else
                        {
                            // On an exact source pixel, the whole Color24 is copied without any
                            // arithmetic.
                            dataD[ptrD] = s;
                        }

                        ptrD++;
                    }
                }
            }
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeYX(Matrix source, double[,] dest)
        {
            // In the YX form, the destination is a plain two-dimensional array indexed [y, x].
            Verify.Argument.IsNotNull(source, "source");
            Verify.Argument.IsNotNull(dest, "dest");
            Verify.Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");

            int widthS = source.Width;
            int heightS = source.Height;
            // The size comes from the array: dimension 1 is the width and dimension 0 the height.
            // There is no equal-size shortcut. At equal size the rate is 1 and every sample falls
            // exactly on a source pixel.
            int widthD = dest.GetLength(1);
            int heightD = dest.GetLength(0);

            if (widthD == 0 || heightD == 0)
            {
                return;
            }

            byte[] dataS = source.Data;
            double[,] dataD = dest;

            double rate_x_S_D = widthD == 1 ? 0 : (double)(widthS - 1) / (double)(widthD - 1);
            double rate_y_S_D = heightD == 1 ? 0 : (double)(heightS - 1) / (double)(heightD - 1);

            // No running pointer is needed, because each sample is written straight to dataD[iyD,
            // ixD].
            for (int iyD = 0; iyD < heightD; iyD++)
            {
                double yS = rate_y_S_D * iyD;
                int iyS = (int)yS;
                double dy = yS - iyS;

                if ((yS - iyS) > PRECISION)
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;

                        double s1 = dataS[index];
                        double s2 = dataS[index + widthS];
                        double s3 = s1 + dy * (s2 - s1);

                        if ((xS - ixS) > PRECISION)
                        {
                            double p1 = dataS[index + 1];
                            double p2 = dataS[index + 1 + widthS];
                            double p3 = p1 + dy * (p2 - p1);

                            // Unlike FastConvertSize, the value is not cast. Blending 10 and 11 at
                            // 0.5 stores 10.5.
                            dataD[iyD, ixD] = s3 + (xS - ixS) * (p3 - s3);
                        }
                        else
                        {
                            dataD[iyD, ixD] = s3;
                        }
                    }
                }
                else
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;
                        byte s = dataS[index];
                        if ((xS - ixS) > PRECISION)
                        {
                            byte p = dataS[index + 1];
                            // Single-row case, also stored as a double: s = 100, p = 101 at xS
                            // fraction 0.25 stores 100.25.
                            dataD[iyD, ixD] = s + (xS - ixS) * (p - s);
                        }
                        else
                        {
                            dataD[iyD, ixD] = s;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeYX(ColorMatrix source, Color24[,] dest)
        {
            // This colour YX form works like the grayscale one, but each channel is blended as a
            // double and truncated to byte only when it is stored.
            Verify.Argument.IsNotNull(source, "source");
            Verify.Argument.IsNotNull(dest, "dest");
            Verify.Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");

            int widthS = source.Width;
            int heightS = source.Height;
            // As in the grayscale YX form, dimension 1 is the width and dimension 0 the height.
            int widthD = dest.GetLength(1);
            int heightD = dest.GetLength(0);

            if (widthD == 0 || heightD == 0)
            {
                return;
            }

            Color24[] dataS = source.Data;
            Color24[,] dataD = dest;

            double rate_x_S_D = widthD == 1 ? 0 : (double)(widthS - 1) / (double)(widthD - 1);
            double rate_y_S_D = heightD == 1 ? 0 : (double)(heightS - 1) / (double)(heightD - 1);

            for (int iyD = 0; iyD < heightD; iyD++)
            {
                double yS = rate_y_S_D * iyD;
                int iyS = (int)yS;
                double dy = yS - iyS;

                if ((yS - iyS) > PRECISION)
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;

                        Color24 s1 = dataS[index];
                        Color24 s2 = dataS[index + widthS];
                        double sr = s1.R + dy * (s2.R - s1.R);
                        double sg = s1.G + dy * (s2.G - s1.G);
                        double sb = s1.B + dy * (s2.B - s1.B);

                        if ((xS - ixS) > PRECISION)
                        {
                            var p1 = dataS[index + 1];
                            var p2 = dataS[index + 1 + widthS];
                            var pr = p1.R + dy * (p2.R - p1.R);
                            var pg = p1.G + dy * (p2.G - p1.G);
                            var pb = p1.B + dy * (p2.B - p1.B);

                            // Each channel of the [y, x] element is set separately after its
                            // horizontal blend.
                            dataD[iyD, ixD].R = (byte)(sr + (xS - ixS) * (pr - sr));
                            dataD[iyD, ixD].G = (byte)(sg + (xS - ixS) * (pg - sg));
                            dataD[iyD, ixD].B = (byte)(sb + (xS - ixS) * (pb - sb));
                        }
                        else
                        {
                            dataD[iyD, ixD].R = (byte)sr;
                            dataD[iyD, ixD].G = (byte)sg;
                            dataD[iyD, ixD].B = (byte)sb;
                        }
                    }
                }
                else
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;
                        Color24 s = dataS[index];
                        if ((xS - ixS) > PRECISION)
                        {
                            Color24 p1 = dataS[index + 1];
                            dataD[iyD, ixD].R = (byte)(s.R + (xS - ixS) * (p1.R - s.R));
                            dataD[iyD, ixD].G = (byte)(s.G + (xS - ixS) * (p1.G - s.G));
                            dataD[iyD, ixD].B = (byte)(s.B + (xS - ixS) * (p1.B - s.B));
                        }
                        else
                        {
                            // On an exact source pixel, the Color24 is copied whole.
                            dataD[iyD, ixD] = s;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeXY(IImageMatrix source, object[,] dest)
        {
            // The source's runtime type picks the path. A typed temporary array with dest's shape
            // is filled and then copied into dest. Array.Copy between multidimensional arrays of
            // equal shape copies in row-major order and boxes each double or Color24 into an
            // object. There is no null check here.
            if (source is Matrix)
            {
                double[,] values = new double[dest.GetLength(0), dest.GetLength(1)];
                FastConvertSizeXY((Matrix)source, values);
                Array.Copy(values, dest, values.Length);
            }
            else if (source is ColorMatrix)
            {
                Color24[,] values = new Color24[dest.GetLength(0), dest.GetLength(1)];
                FastConvertSizeXY((ColorMatrix)source, values);
                Array.Copy(values, dest, values.Length);
            }
            else
            {
                // Other source types raise a plain Exception, unlike the ArgumentException thrown
                // by FastConvertSize.
                throw new Exception("Неподдерживаемый тип матриц.");
            }
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeXY(Matrix source, double[,] dest)
        {
            Verify.Argument.IsNotNull(source, "source");
            Verify.Argument.IsNotNull(dest, "dest");
            Verify.Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");

            int widthS = source.Width;
            int heightS = source.Height;
            // The XY form indexes the array as [x, y], so dimension 0 is the width and dimension 1
            // the height. This is the transpose of the YX layout.
            int widthD = dest.GetLength(0);
            int heightD = dest.GetLength(1);

            if (widthD == 0 || heightD == 0)
            {
                return;
            }

            byte[] dataS = source.Data;
            double[,] dataD = dest;

            double rate_x_S_D = widthD == 1 ? 0 : (double)(widthS - 1) / (double)(widthD - 1);
            double rate_y_S_D = heightD == 1 ? 0 : (double)(heightS - 1) / (double)(heightD - 1);

            // The loops still go row by row in destination y. Only the write index order is
            // swapped.
            for (int iyD = 0; iyD < heightD; iyD++)
            {
                double yS = rate_y_S_D * iyD;
                int iyS = (int)yS;
                double dy = yS - iyS;

                if ((yS - iyS) > PRECISION)
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;

                        double s1 = dataS[index];
                        double s2 = dataS[index + widthS];
                        double s3 = s1 + dy * (s2 - s1);

                        if ((xS - ixS) > PRECISION)
                        {
                            double p1 = dataS[index + 1];
                            double p2 = dataS[index + 1 + widthS];
                            double p3 = p1 + dy * (p2 - p1);

                            // The result is stored at [ixD, iyD] as a double, without truncation.
                            dataD[ixD, iyD] = s3 + (xS - ixS) * (p3 - s3);
                        }
                        else
                        {
                            dataD[ixD, iyD] = s3;
                        }
                    }
                }
                else
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;
                        byte s = dataS[index];
                        if ((xS - ixS) > PRECISION)
                        {
                            byte p = dataS[index + 1];
                            dataD[ixD, iyD] = s + (xS - ixS) * (p - s);
                        }
                        else
                        {
                            dataD[ixD, iyD] = s;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Растяжение матрицы.
        /// </summary>
        /// <param name="source">Исходная матрица.</param>
        /// <param name="dest">Результирующая матрица.</param>
        public static void FastConvertSizeXY(ColorMatrix source, Color24[,] dest)
        {
            Verify.Argument.IsNotNull(source, "source");
            Verify.Argument.IsNotNull(dest, "dest");
            Verify.Argument.IsFalse(source.Width == 0 || source.Height == 0, "source", "Исходная матрица не может быть пустой.");

            int widthS = source.Width;
            int heightS = source.Height;
            // As in the grayscale XY form, dimension 0 is the width and dimension 1 the height.
            int widthD = dest.GetLength(0);
            int heightD = dest.GetLength(1);

            if (widthD == 0 || heightD == 0)
            {
                return;
            }

            Color24[] dataS = source.Data;
            Color24[,] dataD = dest;

            double rate_x_S_D = widthD == 1 ? 0 : (double)(widthS - 1) / (double)(widthD - 1);
            double rate_y_S_D = heightD == 1 ? 0 : (double)(heightS - 1) / (double)(heightD - 1);

            for (int iyD = 0; iyD < heightD; iyD++)
            {
                double yS = rate_y_S_D * iyD;
                int iyS = (int)yS;
                double dy = yS - iyS;

                if ((yS - iyS) > PRECISION)
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;

                        Color24 s1 = dataS[index];
                        Color24 s2 = dataS[index + widthS];
                        // Here the left column's vertical blend is truncated to byte before the
                        // horizontal step, while pr, pg and pb stay doubles. With s1.R = 10, s2.R
                        // = 11 and dy = 0.5, the left value is 10, so results can differ by
                        // rounding from the YX form.
                        byte sr = (byte)(s1.R + dy * (s2.R - s1.R));
                        byte sg = (byte)(s1.G + dy * (s2.G - s1.G));
                        byte sb = (byte)(s1.B + dy * (s2.B - s1.B));

                        if ((xS - ixS) > PRECISION)
                        {
                            Color24 p1 = dataS[index + 1];
                            Color24 p2 = dataS[index + 1 + widthS];
                            double pr = p1.R + dy * (p2.R - p1.R);
                            double pg = p1.G + dy * (p2.G - p1.G);
                            double pb = p1.B + dy * (p2.B - p1.B);

                            // The final blend mixes the truncated left value with the unrounded
                            // right value, then casts to byte.
                            dataD[ixD, iyD].R = (byte)(sr + (xS - ixS) * (pr - sr));
                            dataD[ixD, iyD].G = (byte)(sg + (xS - ixS) * (pg - sg));
                            dataD[ixD, iyD].B = (byte)(sb + (xS - ixS) * (pb - sb));
                        }
                        else
                        {
                            // On an exact source column, the truncated vertical blend is stored as
                            // it is.
                            dataD[ixD, iyD].R = sr;
                            dataD[ixD, iyD].G = sg;
                            dataD[ixD, iyD].B = sb;
                        }
                    }
                }
                else
                {
                    for (int ixD = 0; ixD < widthD; ixD++)
                    {
                        double xS = rate_x_S_D * ixD;
                        int ixS = (int)xS;
                        int index = iyS * widthS + ixS;
                        Color24 s = dataS[index];
                        if ((xS - ixS) > PRECISION)
                        {
                            Color24 p1 = dataS[index + 1];
                            dataD[ixD, iyD].R = (byte)(s.R + (xS - ixS) * (p1.R - s.R));
                            dataD[ixD, iyD].G = (byte)(s.G + (xS - ixS) * (p1.G - s.G));
                            dataD[ixD, iyD].B = (byte)(s.B + (xS - ixS) * (p1.B - s.B));
                        }
                        else
                        {
                            // On an exact source pixel, the Color24 is copied whole.
                            dataD[ixD, iyD] = s;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обрезка матрицы по заданному прямоугольнику. Вырезаемый прямоугольник не должен выходить за пределы исходной матрицы.
        /// </summary>
        /// <param name="matrix">Исходная матрица.</param>
        /// <param name="rect">Прямоугольник, который нужно вырезать.</param>
        public static Matrix Crop(Matrix matrix, Rectangle rect)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            // The requested rectangle is clipped to the matrix bounds, so any part outside is
            // dropped. For a 100x80 matrix and rect (90, 70, 20, 20), the clipped rectangle is
            // (90, 70, 10, 10). Rectangle.Intersect gives Rectangle.Empty when the two do not
            // overlap.
            Rectangle r = new Rectangle(0, 0, matrix.Width, matrix.Height);
            r.Intersect(rect);

            // The matrix's own Clone produces the result from the clipped rectangle.
            return matrix.Clone(r);
        }

        /// <summary>
        /// Обрезка матрицы по заданному прямоугольнику. Вырезаемый прямоугольник не должен выходить за пределы исходной матрицы.
        /// </summary>
        /// <param name="matrix">Исходная матрица.</param>
        /// <param name="rect">Прямоугольник, который нужно вырезать.</param>
        public static IImageMatrix Crop(IImageMatrix matrix, Rectangle rect)
        {
            // ColorMatrix is tested before Matrix. A null argument matches neither test and
            // reaches the exception below instead of a null check.
            if (matrix is ColorMatrix)
            {
                return Crop((ColorMatrix)matrix, rect);
            }

            if (matrix is Matrix)
            {
                return Crop((Matrix)matrix, rect);
            }

            // Any other implementation raises a plain Exception.
            throw new Exception("Неподдерживаемый тип матриц.");
        }

        /// <summary>
        /// Обрезка матрицы по заданному прямоугольнику. Вырезаемый прямоугольник не должен выходить за пределы исходной матрицы.
        /// </summary>
        /// <param name="matrix">Исходная матрица.</param>
        /// <param name="rect">Прямоугольник, который нужно вырезать.</param>
        public static ColorMatrix Crop(ColorMatrix matrix, Rectangle rect)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            // Same clipping as the grayscale overload. The clipped rectangle is what goes to
            // Clone.
            Rectangle r = new Rectangle(0, 0, matrix.Width, matrix.Height);
            r.Intersect(rect);

            return matrix.Clone(r);
        }
    }
}

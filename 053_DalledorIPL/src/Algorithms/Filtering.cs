using Dalledor.Imaging;

namespace Dalledor.IPL.Algorithms;
/// <summary>
/// Класс с алгоритмами фильтрации.
/// </summary>
public static class Filtering
{
    /// <summary>
    /// Опции границ.
    /// </summary>
    public enum BorderOptions
    {
        /// <summary>
        /// Нулевые.
        /// </summary>
        Zero,

        /// <summary>
        /// Симметричные.
        /// </summary>
        Symmetric,
    }

    /// <summary>
    /// Опции размера результата.
    /// </summary>
    public enum ShapeOptions
    {
        /// <summary>
        /// Тот же размер, что и у исходной матрицы.
        /// </summary>
        Same,
    }

    /// <summary>
    /// Выполняет 2D свёртку.
    /// </summary>
    /// <param name="matrix">Матрица.</param>
    /// <param name="filter">Фильтр.</param>
    /// <param name="border">Параметры границ.</param>
    /// <param name="shape">Параметры размера.</param>
    /// <returns>Матрица яркостей той же размерности.</returns>
    public static Matrix Convolution(Matrix matrix, Filter filter, BorderOptions border, ShapeOptions shape)
    {
        // Padding is half the filter size per side, so an odd-sized filter is centred on each
        // pixel.
        int diff_x = filter.Width / 2;
        int diff_y = filter.Height / 2;
        Matrix bor = new Matrix(matrix.Width + (diff_x * 2), matrix.Height + (diff_y * 2));

        for (int i = 0; i < matrix.Width; i++)
        {
            for (int j = 0; j < matrix.Height; j++)
            {
                bor[i + diff_x, j + diff_y] = matrix[i, j];
            }
        }

        // Zero borders keep the zeros of the new padded matrix.
        if (border != BorderOptions.Zero)
        {
            if (border == BorderOptions.Symmetric)
            {
                // Single-row or single-column images get no mirroring and keep zero padding.
                if (matrix.Width != 1 && matrix.Height != 1)
                {
                    if (filter.Height > 1)
                    {
                        for (int i = 0; i < matrix.Width; i++)
                        {
                            // j < matrix.Height stops mirroring when the padding is wider than the
                            // image.
                            for (int j = 1; j < diff_y + 1 && j < matrix.Height; j++)
                            {
                                // Mirrors without repeating the edge: padded row diff_y - j copies
                                // source row j.
                                bor[i + diff_x, diff_y - j] = matrix[i, j];
                                bor[i + diff_x, bor.Height - 1 - diff_y + j] = matrix[i, matrix.Height - 1 - j];
                            }
                        }
                    }

                    if (filter.Width > 1)
                    {
                        for (int i = 0; i < bor.Height; i++)
                        {
                            for (int j = 1; j < diff_x + 1 && j < matrix.Width; j++)
                            {
                                bor[diff_x - j, i] = bor[diff_x + j, i];
                                bor[bor.Width - 1 - diff_x + j, i] = bor[bor.Width - 1 - diff_x - j, i];
                            }
                        }
                    }
                }
            }
        }

        if (shape == ShapeOptions.Same)
        {
            for (int i = 0; i < matrix.Width; i++)
            {
                for (int j = 0; j < matrix.Height; j++)
                {
                    double tmp = 0;
                    for (int ii = 0; ii < filter.Width; ii++)
                    {
                        for (int jj = 0; jj < filter.Height; jj++)
                        {
                            // The filter is applied without flipping, so this is correlation; it
                            // equals convolution for symmetric filters.
                            tmp += bor[i + ii, j + jj] * filter[ii, jj];
                        }
                    }

                    // Results are written back into the input, which is safe because only the
                    // padded copy is read; the sum is clamped to the byte range and truncated by
                    // the byte cast.
                    matrix[i, j] = (byte)System.Math.Min(System.Math.Max(tmp, 0.0), 255.0);
                }
            }
        }

        return matrix;
    }
}

using Dalledor.Imaging;

namespace Dalledor.IPL.Algorithms;

/// <summary>
/// Морфологические методы.
/// </summary>
public static class Morphology
{
    /// <summary>
    /// Type of the filter.
    /// </summary>
    public enum MaskType
    {
        /// <summary>
        /// Diamond filter.
        /// </summary>
        Diamond,

        /// <summary>
        /// Disk filter.
        /// </summary>
        Disk,

        /// <summary>
        /// Line filter.
        /// </summary>
        Line,

        /// <summary>
        /// Octagonal filter.
        /// </summary>
        Octagon,

        /// <summary>
        /// Pair filter.
        /// </summary>
        Pair,

        /// <summary>
        /// Periodline filter.
        /// </summary>
        Periodicline,

        /// <summary>
        /// Rectangle filter.
        /// </summary>
        Rectangle,

        /// <summary>
        /// Square filter.
        /// </summary>
        Square,
    }

    /// <summary>
    /// Создать ромбовидную маску.
    /// </summary>
    /// <param name="r">Радиус маски.</param>
    /// <returns>Созданная маска.</returns>
    public static bool[,] MakeDiamonMask(int r)
    {
        // Diamond of radius r on a (2r+1)-square grid: row i and its mirror row 2r - i hold cells
        // within i of the centre column; for r = 1 that is a plus shape.
        bool[,] mask = new bool[(2 * r) + 1, (2 * r) + 1];
        for (int i = 0; i <= r; i++)
        {
            for (int j = 0; j <= i; j++)
            {
                mask[i, r - j] = true;
                mask[i, r + j] = true;
                mask[(2 * r) - i, r - j] = true;
                mask[(2 * r) - i, r + j] = true;
            }
        }

        return mask;
    }

    /// <summary>
    /// Создать квадратную маску.
    /// </summary>
    /// <param name="w">Ширина маски.</param>
    /// <returns>Созданная маска.</returns>
    public static bool[,] MakeSquareMask(int w)
    {
        bool[,] mask = new bool[w, w];
        for (int i = 0; i < mask.GetLength(0); i++)
        {
            for (int j = 0; j < mask.GetLength(1); j++)
            {
                mask[i, j] = true;
            }
        }

        return mask;
    }

    /// <summary>
    /// Эрозия изображения.
    /// </summary>
    /// <param name="matrix">Матрица яркостей исходного изображения.</param>
    /// <param name="outMatrix">Матрица яркостей выходного изображения.</param>
    /// <param name="mask">Маска.</param>
    public static void Erode(Matrix matrix, Matrix outMatrix, bool[,] mask)
    {
        // Erosion is dilation on negated values: multiplying by -1 turns the maximum into a
        // minimum.
        MorphOperation(matrix, outMatrix, mask, -1);
    }

    /// <summary>
    /// Дилатация изображения.
    /// </summary>
    /// <param name="matrix">Матрица яркостей исходного изображения.</param>
    /// <param name="outMatrix">Матрица яркостей выходного изображения.</param>
    /// <param name="mask">Маска.</param>
    public static void Dilate(Matrix matrix, Matrix outMatrix, bool[,] mask)
    {
        MorphOperation(matrix, outMatrix, mask, 1);
    }

    /// <summary>
    /// Применить морфологическое открытие с маской.
    /// </summary>
    /// <param name="matrix">Матрица яркостей исходного изображения.</param>
    /// <param name="outMatrix">Матрица яркостей выходного изображения.</param>
    /// <param name="mask">Маска.</param>
    public static void Open(Matrix matrix, Matrix outMatrix, bool[,] mask)
    {
        // Erosion must finish before dilation reads, so an intermediate matrix is used instead of
        // outMatrix.
        Matrix tmp = new Matrix(matrix.Width, matrix.Height);
        Erode(matrix, tmp, mask);
        Dilate(tmp, outMatrix, mask);
    }

    /// <summary>
    /// Применить морфологическое закрытие с маской.
    /// </summary>
    /// <param name="matrix">Матрица яркостей исходного изображения.</param>
    /// <param name="outMatrix">Матрица яркостей выходного изображения.</param>
    /// <param name="mask">Маска.</param>
    public static void Close(Matrix matrix, Matrix outMatrix, bool[,] mask)
    {
        Matrix tmp = new Matrix(matrix.Width, matrix.Height);
        Dilate(matrix, tmp, mask);
        Erode(tmp, outMatrix, mask);
    }

    /// <summary>
    /// top-hat filtering.
    /// </summary>
    /// <param name="matrix">Матрица яркостей исходного изображения.</param>
    /// <param name="mask">Маска.</param>
    /// <returns>Выходное изображение.</returns>
    public static Matrix TophatFiltering(Matrix matrix, bool[,] mask)
    {
        var tmp = new Matrix(matrix.Width, matrix.Height);
        Open(matrix, tmp, mask);
        // Top-hat keeps what opening removed, small bright details.
        return Arithmetic.Subtract(matrix, tmp);
    }

    /// <summary>
    /// bottom-hat filtering.
    /// </summary>
    /// <param name="matrix">Матрица яркостей исходного изображения.</param>
    /// <param name="mask">Маска.</param>
    /// <returns>Выходное изображение.</returns>
    public static Matrix BothatFiltering(Matrix matrix, bool[,] mask)
    {
        var tmp = new Matrix(matrix.Width, matrix.Height);
        Close(matrix, tmp, mask);
        // Bottom-hat is closing minus the image, so it keeps small dark details.
        return Arithmetic.Subtract(tmp, matrix);
    }

    private static void MorphOperation(Matrix matrix, Matrix outMatrix, bool[,] mask, int koef)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        Verify.Argument.IsNotNull(outMatrix, nameof(outMatrix));
        Verify.Argument.IsNotNull(mask, nameof(mask));
        Verify.Argument.IsFalse(mask.GetLength(0) != mask.GetLength(1), nameof(mask), "Маска не квадратная");

        // Mask side 2r+1 is assumed; an even side leaves the last row and column of the mask
        // unused.
        var r = mask.GetLength(0) / 2;
        var w = matrix.Width;
        var h = matrix.Height;

        for (int i = 0; i < h; i++)
        {
            for (int j = 0; j < w; j++)
            {
                // The centre pixel seeds the extreme even when its own mask cell is false.
                var max = matrix[j, i] * koef;
                for (int k = i - r; k <= i + r; k++)
                {
                    // Neighbours outside the image are skipped rather than padded.
                    if (k >= 0 && k < h)
                    {
                        for (int l = j - r; l <= j + r; l++)
                        {
                            if (l >= 0 && l < w)
                            {
                                var value = matrix[l, k] * koef;
                                var maskValue = mask[k - (i - r), l - (j - r)];
                                if (maskValue && value > max)
                                {
                                    max = value;
                                }
                            }
                        }
                    }
                }

                // Multiplying again by koef restores the sign, so the result lies in 0..255.
                outMatrix[j, i] = (byte)(max * koef);
            }
        }
    }
}

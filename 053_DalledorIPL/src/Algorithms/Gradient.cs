/*
 * Computes the absolute horizontal derivative of a row-major grayscale matrix with a 3×3 kernel
 * that weights the left column −1, −2, −1 and the right column +1, +2, +1. Each result goes into a
 * caller-supplied short buffer at the index of the window's centre pixel. The masked overload
 * evaluates only where the mask is set and writes zero elsewhere. Apart from the single-pixel
 * case, neither overload writes the outermost rows or columns, so those buffer entries keep what
 * the caller left there.
 */
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;

namespace Dalledor.IPL.Algorithms;

/// <summary>
/// Методы выделения границ.
/// </summary>
public static class Gradient
{
    /// <summary>
    /// Применить горизонтальный градиент Фрейша-Чена.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="gradient">Выходной градиент.</param>
    public static unsafe void Horizontal(Matrix matrix, short[] gradient)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        Verify.Argument.IsNotNull(gradient, nameof(gradient));
        // The buffer uses the same row-major offsets as the matrix data, so it needs at least one
        // slot per pixel; extra slots are left alone.
        Verify.Argument.IsTrue(gradient.Length >= matrix.Data.Length, nameof(gradient), "Gradient buffer is too small.");

        int width = matrix.Width;
        int height = matrix.Height;
        byte[] data = matrix.Data;
        int size = data.Length;

        switch (size)
        {
            case 0:
                return;
            case 1:
                gradient[0] = data[0];
                return;
        }

        // ReSharper disable once FixedStatementBody
        fixed (byte* ptr = data)
        {
            byte* row1 = ptr;
            byte* row2 = row1 + width;
            byte* row3 = row2 + width;
            // Output starts at index width, the first pixel of row 1, because a window whose top
            // row is row 0 is centred on row 1.
            int i = width;

            // The loop stops when the top row reaches row height − 2, so centres cover rows 1 to
            // height − 2; with fewer than three rows nothing is written.
            byte* target = ptr + (width * (height - 2));
            while (row1 < target)
            {
                byte* p1 = row1;
                byte* p2 = row2;
                byte* p3 = row3;
                i++;

                byte* rowend = p1 + width - 2;
                while (p1 < rowend)
                {
                    // A left column of 10, 10, 10 and a right column of 20, 20, 20 give −40 + 80 =
                    // 40; the magnitude is at most 4 × 255 = 1020, which fits in a short.
                    int sum = (-*p1) - (*p2 << 1) - *p3 + p1[2] + (p2[2] << 1) + p3[2];
                    if (sum < 0)
                    {
                        gradient[i] = (short)-sum;
                    }
                    else
                    {
                        gradient[i] = (short)sum;
                    }

                    i++;
                    p1++;
                    p2++;
                    p3++;
                }

                // Steps over the last column of the centre row; the increment at the top of the
                // next pass steps over the first column of the next row.
                i++;
                row1 = row2;
                row2 = row3;
                row3 += width;
            }
        }
    }

    /// <summary>
    /// Применить горизонтальный градиент Фрейша-Чена, используя дополнительную маску.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="mask">Маска.</param>
    /// <param name="gradient">Выходной градиент.</param>
    public static unsafe void Horizontal(Matrix matrix, Dalledor.IPL.Primitives.BinaryMatrix mask, short[] gradient)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        Verify.Argument.IsNotNull(mask, nameof(mask));
        Verify.Argument.IsTrue((mask.Data.Length == matrix.Data.Length), nameof(mask));
        Verify.Argument.IsNotNull(gradient, nameof(gradient));
        Verify.Argument.IsTrue(gradient.Length >= matrix.Data.Length, nameof(gradient), "Gradient buffer is too small.");

        int width = matrix.Width;
        int height = matrix.Height;
        byte[] data = matrix.Data;
        bool[] maskdata = mask.Data;
        int size = data.Length;

        switch (size)
        {
            case 0:
                return;
            case 1:
                gradient[0] = data[0];
                return;
        }

        // ReSharper disable once FixedStatementBody
        fixed (byte* ptr = data)
        fixed (bool* maskPtr = maskdata)
        {
            byte* row1 = ptr;
            byte* row2 = row1 + width;
            byte* row3 = row2 + width;
            // The mask pointer starts on row 1 like i and advances in step with it, so the mask is
            // tested at the window's centre pixel, not its top-left corner.
            bool* maskp1 = maskPtr + width;
            int i = width;

            byte* target = ptr + (width * (height - 2));
            while (row1 < target)
            {
                byte* p1 = row1;
                byte* p2 = row2;
                byte* p3 = row3;
                i++;
                maskp1++;

                byte* rowend = p1 + width - 2;
                while (p1 < rowend)
                {
                    if (*maskp1)
                    {
                        int sum = (-*p1) + (-1 * *p2 << 1) + (-*p3) + p1[2] + (p2[2] << 1) + p3[2];
                        if (sum < 0)
                        {
                            sum = -sum;
                        }

                        gradient[i] = (short)sum;
                    }
                    else
                    {
                        // Masked-out interior entries are overwritten with zero rather than left
                        // as they were.
                        gradient[i] = 0;
                    }

                    maskp1++;
                    i++;
                    p1++;
                    p2++;
                    p3++;
                }

                maskp1++;
                i++;
                row1 = row2;
                row2 = row3;
                row3 += width;
            }
        }
    }
}

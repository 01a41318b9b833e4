namespace Dalledor.IPL;

using System;
using Dalledor.Imaging;

public static class Arithmetic
{
    /// <summary>
    /// Складывает два изображения.
    /// </summary>
    /// <param name="m1">Первая матрица-изображение.</param>
    /// <param name="m2">Вторая матрица-изображение.</param>
    /// <returns>Матрица-изображение суммы исходных.</returns>
    public static Matrix Add(Matrix m1, Matrix m2)
    {
        Verify.Argument.IsNotNull(m1, nameof(m1));
        Verify.Argument.IsNotNull(m2, nameof(m2));

        Verify.Argument.IsFalse(
            m1.Width != m2.Width || m1.Height != m2.Height,
            nameof(m2),
            "Размеры изображений не совпадают"
        );

        // The result has the size of m1. The check above ensures m2 matches it, so one index
        // covers both arrays.
        var matrix = new Matrix(m1.Width, m1.Height);

        for (var index = 0; index < m1.Data.Length; index++)
        {
            // Widening to int keeps the sum from wrapping, and it is then clamped to 255. For
            // example, 200 + 100 = 300 is stored as 255, not 44.
            int sum = m1.Data[index] + m2.Data[index];
            matrix.Data[index] = sum > 255 ? (byte)255 : (byte)sum;
        }

        return matrix;
    }

    /// <summary>
    /// Складывает изображение и константу.
    /// </summary>
    /// <param name="matrix">Матрица-изображение.</param>
    /// <param name="val">Константа.</param>
    /// <returns>Матрица-изображение суммы исходного изображения и константы.</returns>
    public static Matrix Add(Matrix matrix, byte val)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        var result = new Matrix(matrix.Width, matrix.Height);


        for (var index = 0; index < matrix.Data.Length; index++)
        {
            // The constant is widened with the pixel, so 250 + 10 gives 260 and is clamped to 255.
            int sum = matrix.Data[index] + val;
            result.Data[index] = sum > 255 ? (byte)255 : (byte)sum;
        }

        return result;
    }

    /// <summary>
    /// Накладывает одно изображение на другое.
    /// </summary>
    /// <param name="m1">Фоновое изображение.</param>
    /// <param name="m2">Накладываемое изображение.</param>
    /// <param name="x">Координата X старта на плоскости фонового изображения.</param>
    /// <param name="y">Координата Y старта на плоскости фонового изображения.</param>
    public static Matrix Add(Matrix m1, Matrix m2, int x, int y)
    {
        Verify.Argument.IsNotNull(m1, nameof(m1));
        Verify.Argument.IsNotNull(m2, nameof(m2));

        Verify.Argument.IsFalse(
            m2.Width > m1.Width || m2.Height > m1.Height,
            nameof(m2),
            "Матрица m2 должна быть меньше m1"
        );

        // Both the start point and the far edges x + m2.Width and y + m2.Height are checked here.
        // Reads from m1 follow row * m1.Width + x, so a window that ran past the right edge would
        // read the start of the next row.
        Verify.Argument.IsInRange(0, x, m1.Width, nameof(x));
        Verify.Argument.IsInRange(0, y, m1.Height, nameof(y));
        Verify.Argument.IsFalse(
            x + m2.Width > m1.Width || y + m2.Height > m1.Height,
            nameof(m2),
            "Матрица m2 выходит за границы m1"
        );

        var matrix = new Matrix(m2.Width, m2.Height);
        int i = 0;

        for (int row = y; row < y + m2.Height; row++)
        {
            // Each window row starts at offset row * m1.Width + x in m1. For example, with
            // m1.Width = 10, x = 2 and row = 3, the offset is 32. The index i runs straight
            // through m2 and the result.
            int position = row * m1.Width + x;
            for (int column = 0; column < m2.Width; column++)
            {
                int sum = m1.Data[position] + m2.Data[i];
                matrix.Data[i] = sum > 255 ? (byte)255 : (byte)sum;
                position++;
                i++;
            }
        }

        return matrix;
    }

    /// <summary>
    /// Вычитает одно изображение из другого, отрицательные значения заменяются нулём.
    /// </summary>
    /// <param name="m1">Первая матрица-изображение.</param>
    /// <param name="m2">Вторая матрица-изображение.</param>
    /// <returns>Матрица-изображение разности исходных матриц.</returns>
    public static Matrix Subtract(Matrix m1, Matrix m2)
    {
        Verify.Argument.IsNotNull(m1, nameof(m1));
        Verify.Argument.IsNotNull(m2, nameof(m2));

        Verify.Argument.IsFalse(
            m1.Width != m2.Width || m1.Height != m2.Height,
            nameof(m2),
            "Размеры изображений не совпадают"
        );

        var matrix = new Matrix(m1.Width, m1.Height);

        for (var index = 0; index < m1.Data.Length; index++)
        {
            // The difference is clamped at 0. For example, 10 - 30 gives 0, not 236.
            int sum = m1.Data[index] - m2.Data[index];
            matrix.Data[index] = sum < 0 ? (byte)0 : (byte)sum;
        }

        return matrix;
    }

    /// <summary>
    /// Вычисляет модули разности двух изображений.
    /// </summary>
    /// <param name="m1">Первая матрица-изображение.</param>
    /// <param name="m2">Вторая матрица-изображение.</param>
    /// <returns>Матрица-изображение модулей разности исходных матриц.</returns>
    public static Matrix ABSSubtract(Matrix m1, Matrix m2)
    {
        Verify.Argument.IsNotNull(m1, nameof(m1));
        Verify.Argument.IsNotNull(m2, nameof(m2));

        Verify.Argument.IsFalse(
            m1.Width != m2.Width || m1.Height != m2.Height,
            nameof(m2),
            "Размеры изображений не совпадают"
        );

        var matrix = new Matrix(m1.Width, m1.Height);

        for (var index = 0; index < m1.Data.Length; index++)
        {
            // Math.Abs of the int difference is always between 0 and 255, so the cast to byte
            // cannot wrap. For example, 10 - 30 gives 20.
            int sum = m1.Data[index] - m2.Data[index];
            matrix.Data[index] = (byte)Math.Abs(sum);
        }

        return matrix;
    }

    /// <summary>
    /// Вычитает из изображения константу.
    /// </summary>
    /// <param name="matrix">Матрица-изображение.</param>
    /// <param name="val">Константа.</param>
    /// <returns>Матрица-изображение разности исходного изображения и константы.</returns>
    public static Matrix Subtract(Matrix matrix, byte val)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        var result = new Matrix(matrix.Width, matrix.Height);
        for (var index = 0; index < matrix.Data.Length; index++)
        {
            int sum = matrix.Data[index] - val;
            result.Data[index] = sum < 0 ? (byte)0 : (byte)sum;
        }

        return result;
    }

    /// <summary>
    /// В области фонового изображения вычитает другое изображение.
    /// </summary>
    /// <param name="m1">Фоновое изображение.</param>
    /// <param name="m2">Вычитаемое изображение.</param>
    /// <param name="x">Координата X старта на плоскости фонового изображения.</param>
    /// <param name="y">Координата Y старта на плоскости фонового изображения.</param>
    public static Matrix Subtract(Matrix m1, Matrix m2, int x, int y)
    {
        Verify.Argument.IsNotNull(m1, nameof(m1));
        Verify.Argument.IsNotNull(m2, nameof(m2));

        Verify.Argument.IsFalse(
            m2.Width > m1.Width || m2.Height > m1.Height,
            nameof(m2),
            "Матрица m2 должна быть меньше m1."
        );

        Verify.Argument.IsInRange(0, x, m1.Width, nameof(x));
        // y is checked against m1.Height here, and the far edges too, as in Add.
        Verify.Argument.IsInRange(0, y, m1.Height, nameof(y));
        Verify.Argument.IsFalse(
            x + m2.Width > m1.Width || y + m2.Height > m1.Height,
            nameof(m2),
            "Матрица m2 выходит за границы m1"
        );

        var matrix = new Matrix(m2.Width, m2.Height);
        int i = 0;
        for (int row = y; row < y + m2.Height; row++)
        {
            int position = row * m1.Width + x;
            for (int column = 0; column < m2.Width; column++)
            {
                // This saturates at 0, like the full-image Subtract, but only over the window of
                // m1 at (x, y). The output has the size of m2.
                int sum = m1.Data[position] - m2.Data[i];
                matrix.Data[i] = sum < 0 ? (byte)0 : (byte)sum;
                position++;
                i++;
            }
        }

        return matrix;
    }

    /// <summary>
    /// Модуль разности двух изображений.
    /// </summary>
    /// <param name="m1">Первая матрица-изображение.</param>
    /// <param name="m2">Вторая матрица-изображение.</param>
    /// <returns>Матрица-изображение модуля разности исходных матриц.</returns>
    public static Matrix AbsDiff(Matrix m1, Matrix m2)
    {
        Verify.Argument.IsNotNull(m1, nameof(m1));
        Verify.Argument.IsNotNull(m2, nameof(m2));

        Verify.Argument.IsFalse(
            m1.Width != m2.Width || m1.Height != m2.Height,
            nameof(m2),
            "Размеры изображений не совпадают"
        );

        var matrix = new Matrix(m1.Width, m1.Height);

        for (var index = 0; index < m1.Data.Length; index++)
        {
            int sum = m1.Data[index] - m2.Data[index];
            // Negating a difference in -255..-1 gives 1..255, so the cast is exact.
            matrix.Data[index] = sum < 0 ? (byte)-sum : (byte)sum;
        }

        return matrix;
    }

    /// <summary>
    /// Модуль разности изображения и константы.
    /// </summary>
    /// <param name="matrix">Матрица-изображение.</param>
    /// <param name="val">Константа.</param>
    /// <returns>Матрица-изображение модулей разности исходного изображения и константы.</returns>
    public static Matrix AbsDiff(Matrix matrix, byte val)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        var result = new Matrix(matrix.Width, matrix.Height);

        for (var index = 0; index < matrix.Data.Length; index++)
        {
            int sum = matrix.Data[index] - val;
            // This gives the distance to the constant. For example, a pixel of 10 with val 200
            // gives 190.
            result.Data[index] = sum < 0 ? (byte)-sum : (byte)sum;
        }

        return result;
    }

    /// <summary>
    /// Вычисляет дополнение к матрице-изображению.
    /// </summary>
    /// <param name="matrix">Исходная матрица.</param>
    /// <returns>Матрица-изображение, дополняющая исходное изображение.</returns>
    public static Matrix Сomplement(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        var white = new Matrix(matrix.Width, matrix.Height);
        white.Fill(255);
        // With all pixels of white at 255, |p - 255| equals 255 - p, so the result is the same
        // as Invert.
        return AbsDiff(matrix, white);
    }

    /// <summary>
    /// Инвертирует цвет изображения
    /// </summary>
    /// <param name="matrix">Матрица-изображение.</param>
    /// <returns>Матрица-изображение с инвертированным цветом.</returns>
    public static Matrix Invert(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        var result = new Matrix(matrix.Width, matrix.Height);
        byte[] matrixDara = matrix.Data;
        byte[] resultData = result.Data;

        for (var i = 0; i < matrixDara.Length; i++)
        {
            // 255 - p is always in 0..255 for a byte p, so no clamping is needed.
            resultData[i] = (byte)(255 - matrixDara[i]);
        }

        return result;
    }

    /// <summary>
    /// Инвертирует изображение непосредственно в матрице.
    /// </summary>
    /// <param name="matrix">Матрица-изображение.</param>
    public static void InvertInPlace(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        byte[] data = matrix.Data;

        for (var i = 0; i < data.Length; i++)
        {
            // This overwrites the caller's buffer and allocates no new matrix.
            data[i] = (byte)(255 - data[i]);
        }
    }
}

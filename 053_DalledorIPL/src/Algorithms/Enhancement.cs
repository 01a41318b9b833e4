using Dalledor.Imaging;

namespace Dalledor.IPL.Algorithms;
using Math = System.Math;
/// <summary>
/// Методы для улучшения изображения.
/// </summary>
public static class Enhancement
{
    /// <summary>
    /// Приводит все значения яркости в матрице из одного диапазона в другой.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="lowIn">Нижняя граница яркости исходного диапазона.</param>
    /// <param name="highIn">Верхняя граница яркости исходного диапазона.</param>
    /// <param name="lowOut">Нижняя граница яркости нового диапазона.</param>
    /// <param name="highOut">Верхняя граница яркости нового диапазона.</param>
    public static void Adjust(Matrix matrix, byte lowIn, byte highIn, byte lowOut, byte highOut)
    {
        // Maps each value linearly from [lowIn, highIn] onto [lowOut, highOut]; for example 100 in
        // [50, 150] onto [0, 255] gives floor(0.5 * 255) = 127.
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        double delta1 = highIn - lowIn;
        double delta2 = highOut - lowOut;

        // An empty input range would divide by zero, so the matrix is left unchanged.
        if (delta1 == 0)
        {
            return;
        }

        for (int i = 0; i < matrix.Data.Length; i++)
        {
            // Values outside [lowIn, highIn] give a ratio outside [0, 1], so the ratio is clamped
            // to keep the result in the output range.
            double _x = Math.Min(Math.Max((matrix.Data[i] - lowIn) / delta1, 0.0), 1.0);
            matrix.Data[i] = (byte)(Math.Floor(_x * delta2 + lowOut));
        }
    }

    /// <summary>
    /// Приводит все значения яркости в матрице из одного диапазона в другой.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="lowIn">Нижняя граница яркости исходного диапазона.</param>
    /// <param name="highIn">Верхняя граница яркости исходного диапазона.</param>
    /// <param name="lowOut">Нижняя граница яркости нового диапазона.</param>
    /// <param name="highOut">Верхняя граница яркости нового диапазона.</param>
    /// <param name="gamma">gamma.</param>
    public static void Adjust(Matrix matrix, byte lowIn, byte highIn, byte lowOut, byte highOut, double gamma)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        double delta1 = highIn - lowIn;
        double delta2 = highOut - lowOut;

        if (delta1 == 0)
        {
            return;
        }

        for (int i = 0; i < matrix.Data.Length; i++)
        {
            // The normalized ratio is raised to gamma before scaling; with gamma 1 this is the
            // same as the overload without gamma.
            double _x = Math.Pow(Math.Min(Math.Max((matrix.Data[i] - lowIn) / delta1, 0.0), 1.0), gamma);
            matrix.Data[i] = (byte)(Math.Floor(_x * delta2 + lowOut));
        }
    }

    /// <summary>
    /// Растягивает контраст изображения на полный диапазон [0,255].
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    public static void ContrastStretch(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        var data = matrix.Data;

        // An empty matrix has no data[0] to seed min and max, so it returns early.
        if (data.Length == 0)
        {
            return;
        }

        byte min = data[0];
        byte max = min;
        foreach (var item in data)
        {
            // The else-if is enough because min and max start equal to the first value, so one
            // value cannot update both.
            if (min > item)
            {
                min = item;
            }
            else if (max < item)
            {
                max = item;
            }
        }

        int delta = max - min;
        // A flat image would divide by zero, so it is left unchanged.
        if (delta == 0)
        {
            return;
        }

        // Dividing by delta / 255 scales min to 0 and max to 255; for min 50 and max 150, 100
        // becomes 50 / 0.392 = 127.
        double delta2 = delta / 255.0;
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = (byte)((data[i] - min) / delta2);
        }
    }

    /// <summary>
    /// Растягивает контраст изображения на полный диапазон [0,255]. Медленная версия (вызывает Adjust).
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    public static void ContrastStretchSlow(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        // Same mapping as ContrastStretch, but it goes through the general Adjust with floor
        // rounding.
        Analyzing.MinMax(matrix, out byte min, out byte max);
        Adjust(matrix, min, max, 0, 255);
    }

    /// <summary>
    /// Получить негатив поэлементно.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    public static void Negative(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        for (int i = 0; i < matrix.Width; i++)
        {
            for (int j = 0; j < matrix.Height; j++)
            {
                matrix[i, j] = (byte)(255 - matrix[i, j]);
            }
        }
    }

    /// <summary>
    /// Применяет к элементам матрицы логаритмический закон.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="c">Параметр с.</param>
    public static void Log(Matrix matrix, double c)
    {
        Verify.Argument.IsPositive(c, nameof(c));

        // A 256-entry lookup table is built once, so each pixel costs only an index.
        var table = new byte[256];
        byte min, max;
        Analyzing.MinMax(matrix, out min, out max);
        // When max is 0 the image is all black and the ratio i / max is undefined, so nothing
        // changes.
        if (max != 0)
        {
            for (int i = 0; i < 256; i++)
            {
                // With c = 256 the maximum maps to 256 * ln 2 ≈ 177; values above max give larger
                // results that may not fit a byte.
                table[i] = (byte)(c * Math.Log(1 + ((double)i / max)));
            }

            for (int i = 0; i < matrix.Width; i++)
            {
                for (int j = 0; j < matrix.Height; j++)
                {
                    matrix[i, j] = table[matrix[i, j]];
                }
            }
        }
    }

    /// <summary>
    /// Применяет к элементам матрицы логаритмический закон. Константа c равна 256.0.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    public static void Log(Matrix matrix)
    {
        Log(matrix, 256.0);
    }

    /// <summary>
    /// Применить гамма-коррекцию к матрице.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="c">Параметр c.</param>
    /// <param name="gamma">Параметр gamma.</param>
    public static void GammaCorrection(Matrix matrix, double c, double gamma)
    {
        Verify.Argument.IsPositive(c, nameof(c));
        Verify.Argument.IsPositive(gamma, nameof(gamma));

        var table = new byte[256];

        byte min, max;
        Analyzing.MinMax(matrix, out min, out max);
        if (max != 0)
        {
            for (int i = 0; i < 256; i++)
            {
                // With c = 256 a pixel equal to max gives 256, which does not fit in a byte, so
                // results are capped at 255.
                table[i] = (byte)Math.Min(255.0, c * Math.Pow((double)i / max, gamma));
            }

            for (int i = 0; i < matrix.Width; i++)
            {
                for (int j = 0; j < matrix.Height; j++)
                {
                    matrix[i, j] = table[matrix[i, j]];
                }
            }
        }
    }

    /// <summary>
    /// Применить гамма-коррекцию к матрице. Параметр c равен 256.0.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="gamma">Параметр gamma.</param>
    public static void GammaCorrection(Matrix matrix, double gamma)
    {
        GammaCorrection(matrix, 256.0, gamma);
    }

    /// <summary>
    /// Применить solarization.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="k">Параметр k.</param>
    public static void Solarization(Matrix matrix, double k)
    {
        var table = new byte[256];
        Analyzing.MinMax(matrix, out _, out byte max);

        for (int i = 0; i < 256; i++)
        {
            // A parabola in i that is zero at 0 and at max and peaks at max / 2; with k = 4 / max
            // the peak is max, for example 255 at i = 127.5 when max is 255.
            table[i] = (byte)(k * i * (max - i));
        }

        for (int i = 0; i < matrix.Width; i++)
        {
            for (int j = 0; j < matrix.Height; j++)
            {
                matrix[i, j] = table[matrix[i, j]];
            }
        }
    }

    /// <summary>
    /// Применить solarization.
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    public static void Solarization(Matrix matrix)
    {
        Analyzing.MinMax(matrix, out _, out byte max);
        // max of 0 makes k infinite.
        Solarization(matrix, 4.0 / max);
    }

    /// <summary>
    /// Выравнивание гистограммы в [min,max].
    /// </summary>
    /// <param name="matrix">Матрица яркостей изображения.</param>
    /// <param name="min">Минимум.</param>
    /// <param name="max">Максимум.</param>
    public static void HistogramEqualization(Matrix matrix, byte min, byte max)
    {
        var table = new byte[256];
        var hist = Analyzing.Histogram(matrix);
        var cumulative = new double[256];

        // Cumulative distribution of brightness; each step adds that level's share of all pixels,
        // so the last entry reaches 1.
        cumulative[0] = ((double)hist[0] / (matrix.Height * matrix.Width));
        for (int i = 1; i < 256; i++)
        {
            cumulative[i] = cumulative[i - 1] + ((double)hist[i] / (matrix.Height * matrix.Width));
        }

        for (int i = 0; i < 256; i++)
        {
            // Level i maps to min + (max - min) * CDF(i); the brightest present level goes to max.
            table[i] = (byte)(((max - min) * cumulative[i]) + min);
        }

        for (int i = 0; i < matrix.Width; i++)
        {
            for (int j = 0; j < matrix.Height; j++)
            {
                matrix[i, j] = table[matrix[i, j]];
            }
        }
    }
}

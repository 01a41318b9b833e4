namespace Dalledor.IPL.Algorithms;

using System;
using Dalledor.Imaging;
using Dalledor.Primitives;

/// <summary>
/// Набор функций анализа состоящиx из функций статистического анализа матриц.
/// </summary>
public static class Analyzing
{
    /// <summary>
    /// Получение максимального и минимального значений яркости изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="min">Минимальный уровень яркости.</param>
    /// <param name="max">Максимальный уровень яркости.</param>
    public static void MinMax(BaseMatrix<byte> matrix, out byte min, out byte max)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        // An empty matrix yields 0 for both min and max rather than throwing.
        if (matrix.IsEmpty) { min = 0; max = 0; return; }

        var data = matrix.Data;
        min = data[0];
        max = data[0];

        for (int i = 1; i < data.Length; i++)
        {
            byte value = data[i];
            // else-if is enough: after starting from the first element, a value below min can
            // never also exceed max.
            if (min > value)
                min = value;
            else if (max < value)
                max = value;
        }
    }

    /// <summary>
    /// Получение максимального и минимального значений яркости изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="mask">Матрица маска. Маской является матрица типа bool.</param>
    /// <param name="min">Минимальный уровень яркости.</param>
    /// <param name="max">Максимальный уровень яркости.</param>
    public static void MinMax(BaseMatrix<byte> matrix, BaseMatrix<bool> mask, out byte min, out byte max)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        Verify.Argument.IsNotNull(mask, nameof(mask));
        Verify.Argument.IsTrue(mask.Size == matrix.Size, nameof(mask), "Mask size must match matrix size.");

        if (matrix.IsEmpty) { min = 0; max = 0; return; }

        unsafe
        {
            fixed (byte* ptr = matrix.Data)
            fixed (bool* mpt = mask.Data)
            {
                byte* mend = ptr + matrix.Data.Length, pm = ptr;
                bool* mb = mpt;

                // The first pixel seeds min and max; if the mask does not select it, the first
                // selected pixel replaces that seed. With nothing selected the first pixel is kept.
                bool seeded = *mb;
                min = max = *pm;
                ++pm;
                ++mb;

                while (pm != mend)
                {
                    if (*mb)
                    {
                        byte v = *pm;

                        if (!seeded)
                        {
                            min = max = v;
                            seeded = true;
                        }
                        else if (min > v)
                           min = v;
                        else if (max < v)
                            max = v;
                    }

                    ++pm;
                    ++mb;
                }
            }
        }
    }

    /// <summary>
    /// Получение максимального и минимального значений яркости изображения. 
    /// Обработка только выделенного участка входного изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Выделенный участок, для обработки.</param>
    /// <param name="min">Минимальный уровень яркости.</param>
    /// <param name="max">Максимальный уровень яркости.</param>
    public static void MinMax(BaseMatrix<byte> matrix, Rectangle rect, out byte min, out byte max)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        Verify.Argument.IsInRange(rect.X >= 0 && rect.Y >= 0 && rect.Right <= matrix.Width && rect.Bottom <= matrix.Height, nameof(rect), "Rectangle out of range");

        // The rectangle's top-left pixel seeds min and max, so even a zero-size rectangle reads
        // that pixel.
        min = max = matrix[rect.X, rect.Y];

        for (int x = rect.X; x < rect.X + rect.Width; x++)
        {
            for (int y = rect.Y; y < rect.Y + rect.Height; y++)
            {
                byte v = matrix[x, y];

                if (min > v)
                    min = v;
                else if (max < v)
                    max = v;
            }
        }
    }

    /// <summary>
    /// Гистограмма яркости входного матричного изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - значения яркости изображения.</returns>
    public static int[] Histogram(BaseMatrix<byte> matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        // 256 bins, one for each byte value, indexed directly by brightness.
        int[] hist = new int[256];

        for (int i = 0; i < matrix.Data.Length; i++)
        {
            hist[matrix.Data[i]]++;
        }

        return hist;
    }

    /// <summary>
    /// Гистограмма яркости входного матричного изображения с учетом
    /// ограничивающего прямоугольника.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения - значения яркости изображения.</returns>
    public static int[] Histogram(BaseMatrix<byte> matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        int[] hist = new int[256];

        for (int x = rect.X; x < rect.X + rect.Width; x++)
        {
            for (int y = rect.Y; y < rect.Y + rect.Height; y++)
            {
                hist[matrix[x, y]]++;
            }
        }

        return hist;
    }

    /// <summary>
    /// Сумма значений яркостей строк входного матричного изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - суммы значений яркостей строк изображения.</returns>
    public static int[] RowSum(BaseMatrix<byte> matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        // The result has one entry per matrix row, not per rectangle row. Rows outside rect stay
        // 0.
        int[] hist = new int[matrix.Height];

        for (int y = 0; y < matrix.Height; y++)
        {
            for (int x = 0; x < matrix.Width; x++)
            {
                // Each row sum is an int; a row of 255s overflows only beyond about 8.4 million
                // pixels.
                hist[y] += matrix[x, y];
            }
        }

        return hist;
    }

    /// <summary>
    /// Сумма значений яркостей строк матричного входного изображения
    /// с учетом ограничивающего прямоугольника.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения - суммы значений яркостей строк изображения.</returns>
    public static int[] RowSum(BaseMatrix<byte> matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        int[] hist = new int[matrix.Height];

        for (int y = rect.Y; y < rect.Y + rect.Height; y++)
        {
            for (int x = rect.X; x < rect.X + rect.Width; x++)
            {
                hist[y] += matrix[x, y];
            }
        }

        return hist;
    }

    /// <summary>
    /// Сумма значений строк матричного 
    /// бинарного изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - суммы значений строк изображения.</returns>
    public static int[] RowSum(BaseMatrix<bool> matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        int[] hist = new int[matrix.Height];

        for (int y = 0; y < matrix.Height; y++)
        {
            for (int x = 0; x < matrix.Width; x++)
            {
                hist[y] += matrix[x, y] ? 1 : 0;
            }
        }

        return hist;
    }

    /// <summary>
    /// Сумма значений строк матричного 
    /// бинарного изображения с учетом ограничивающего прямоугольника.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения - суммы значений строк изображения.</returns>
    public static int[] RowSum(BaseMatrix<bool> matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        int[] hist = new int[matrix.Height];

        for (int y = rect.Y; y < rect.Y + rect.Height; y++)
        {
            for (int x = rect.X; x < rect.X + rect.Width; x++)
            {
                hist[y] += matrix[x, y] ? 1 : 0;
            }
        }

        return hist;
    }

    /// <summary>
    /// Сумма значений яркостей столбцов полутонового входного 
    /// матричного изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - суммы значений яркостей столбцов изображения.</returns>
    public static int[] ColSum(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        int[] hist = new int[matrix.Width];

        for (int x = 0; x < matrix.Width; x++)
        {
            for (int y = 0; y < matrix.Height; y++)
            {
                hist[x] += matrix[x, y];
            }
        }

        return hist;
    }

    /// <summary>
    /// Сумма значений яркостей столбцов полутонового входного 
    /// матричного изображения с учетом ограничивающего прямоугольника.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения - суммы значений яркостей столбцов изображения.</returns>
    public static int[] ColSum(Matrix matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        // One entry per matrix column; columns outside rect stay 0.
        int[] hist = new int[matrix.Width];

        for (int x = rect.X; x < rect.X + rect.Width; x++)
        {
            for (int y = rect.Y; y < rect.Y + rect.Height; y++)
            {
                hist[x] += matrix[x, y];
            }
        }

        return hist;
    }

    /// <summary>
    /// Суммирование значений столбцов матричного 
    /// бинарного входного изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - суммы значений столбцов изображения.</returns>
    public static int[] ColSum(BaseMatrix<bool> matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        int[] hist = new int[matrix.Width];

        for (int x = 0; x < matrix.Width; x++)
        {
            for (int y = 0; y < matrix.Height; y++)
            {
                hist[x] += matrix[x, y] ? 1 : 0;
            }
        }

        return hist;
    }

    /// <summary>
    /// Суммирование значений столбцов матричного 
    /// бинарного входного изображения с учетом ограничивающего прямоугольника.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения - суммы значений столбцов изображения.</returns>
    public static int[] ColSum(BaseMatrix<bool> matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));
        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        int[] hist = new int[matrix.Width];

        for (int x = rect.X; x < rect.X + rect.Width; x++)
        {
            for (int y = rect.Y; y < rect.Y + rect.Height; y++)
            {
                hist[x] += matrix[x, y] ? 1 : 0;
            }
        }

        return hist;
    }

    /// <summary>
    /// Получение математического ожидания яркости изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - среднее арифметическое всех элементов матрицы входного изображения.</returns>
    public static double Mean(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        double sum = 0;
        for (int i = 0; i < matrix.Data.Length; i++)
        {
            sum += matrix.Data[i];
        }

        // An empty matrix gives 0/0, which yields NaN in double arithmetic rather than an
        // exception.
        return sum / matrix.Data.Length;
    }

    /// <summary>
    /// Получение математического ожидания яркости изображения. Обработка 
    /// только выделенного участка входного изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Выделенный участок, для обработки.</param>
    /// <returns>Результат выполнения - среднее арифметическое всех элементов ограниченной матрицы входного изображения.</returns>
    public static double Mean(Matrix matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        double sum = 0;
        int count = 0;

        for (int x = rect.X; x < rect.X + rect.Width; x++)
        {
            for (int y = rect.Y; y < rect.Y + rect.Height; y++)
            {
                sum += matrix[x, y];
                count++;
            }
        }

        // A zero-area rectangle is reported as division by zero instead of returning NaN.
        if (count == 0)
        {
            throw new DivideByZeroException(nameof(count));
        }

        return sum / count;
    }

    /// <summary>
    /// Получение энтропии полутонового входного матричного изображения.
    /// Энтропия указывает на сложность изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения – значение энтропии входного матричного изображения.</returns>
    public static double Entropy(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        int[] hist = Histogram(matrix);
        int c = matrix.Width * matrix.Height;

        double sum = 0;
        for (int i = 0; i < hist.Length; i++)
        {
            if (hist[i] != 0)
            {
                // Shannon entropy in bits: p is the share of pixels at a level. Empty bins are
                // skipped because log2(0) is undefined. A uniform 256-level image gives 8.
                double p = (double)hist[i] / c;
                sum += p * Math.Log(p, 2);
            }
        }

        return -sum;
    }

    /// <summary>
    /// Получение энтропии полутонового входного матричного изображения в пределах 
    /// заданного ограничивающего прямоугольника. Энтропия указывает на сложность 
    /// изображения.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения – значение энтропии входного матричного изображения.</returns>
    public static double Entropy(Matrix matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        int[] hist = Histogram(matrix, rect);
        // This uses the rectangle area, which equals the total histogram count, so the
        // probabilities sum to 1.
        int count = rect.Width * rect.Height;

        double sum = 0;

        for (int i = 0; i < hist.Length; i++)
        {
            if (hist[i] != 0)
            {
                double p = (double)hist[i] / count;
                sum += p * Math.Log(p, 2);
            }
        }

        return -sum;
    }

    /// <summary>
    /// Вычисляет минимальный и максимальный уровни яркости входной матрицы.
    /// Вычисленные уровни яркости матрицы изображения задают лучший контраст.
    /// При этом функция игнорирует долю пикселей темнее minFract и светлее maxFract.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <param name="minFract">Коэффициент для определения потерь.</param>
    /// <param name="maxFract">Коэффициент для определения потерь.</param>
    /// <param name="min">Минимальное значение яркости.</param>
    /// <param name="max">Максимальное значение яркости.</param>
    public static void StretchLim(Matrix matrix, Rectangle rect, double minFract, double maxFract, out byte min, out byte max)
    {
        // minFract and maxFract are fractions of the rectangle's pixel count. Walking up from 0
        // and down from 255 skips that many darkest and brightest pixels.
        int[] hist = Histogram(matrix, rect);

        int c = rect.Width * rect.Height;
        double min1 = c * minFract;
        double min2 = c * maxFract;

        int sum = 0;
        int lower = 0;

        while (sum < min1 && lower < hist.Length)
        {
            // lower is post-incremented, so it ends one past the last bin consumed. With c = 100
            // and minFract 0.05 it stops after at least 5 pixels.
            sum += hist[lower++];
        }

        min = (byte)Math.Min(lower, hist.Length - 1);

        int sum2 = 0;
        int upper = hist.Length - 1;

        while (sum2 < min2 && upper >= 0)
        {
            sum2 += hist[upper--];
        }

        max = (byte)Math.Max(upper, 0);
    }

    /// <summary>
    /// Вычисление порога для одноуровневого преобразования входного полутонового 
    /// изображения. Данный метод основан на исследовании дисперсии яркости.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - пороговый уровень для выполнения
    /// одноуровневого преобразования.</returns>
    public static byte GrayThresholdOtsu(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        // Bins are shifted by one (level v goes to index v + 1), so index 0 stands for "no pixels
        // below" and Pi[0] stays 0.
        int[] nHist = new int[257];
        double[] Pi = new double[257];
        double[] Pik = new double[257];
        double[] PiA = new double[257];
        double[] sig = new double[257];
        double tmp;
        int max;
        int max_i;

        for (int i = 0; i < matrix.Data.Length; ++i)
        {
            nHist[matrix.Data[i] + 1]++;
        }

        for (int i = 1; i < nHist.Length; ++i)
        {
            PiA[i] = (double)nHist[i] / (matrix.Height * matrix.Width);
        }

        Pi[1] = PiA[1];
        for (int i = 2; i < nHist.Length; ++i)
        {
            Pi[i] = Pi[i - 1] + PiA[i];
        }

        Pik[1] = PiA[1];
        for (int i = 2; i < nHist.Length; ++i)
        {
            // Pik is the cumulative first moment using shifted indices 1..256; Pik[256] is the
            // overall mean plus one.
            Pik[i] = Pik[i - 1] + PiA[i] * i;
        }

        for (int i = 0; i < nHist.Length; ++i)
        {
            if (Pi[i] != 0 && Pi[i] != 1)
            {
                // Otsu's between-class variance (μT·ω − μ)² / (ω(1 − ω)). The split is undefined
                // when one class is empty (ω = 0 or 1), so it scores 0.
                sig[i] = (Pik[256] * Pi[i] - Pik[i]) * (Pik[256] * Pi[i] - Pik[i]) / (Pi[i] * (1 - Pi[i]));
            }
            else
            {
                sig[i] = 0;
            }
        }

        tmp = sig[0];
        max = 0;
        max_i = 0;
        for (int i = 1; i < nHist.Length; ++i)
        {
            // max keeps the first index of the peak and max_i the last index equal to the running
            // maximum. Their midpoint breaks ties across a plateau.
            if (tmp == sig[i])
                max_i = i;
            if (tmp < sig[i])
            {
                tmp = sig[i];
                max = i;
            }
        }

        if (sig[max] == sig[max_i])
        {
            // Subtract one to undo the index shift. For example, max = 101 and max_i = 103 give
            // threshold 101.
            return (byte)(((max_i + max) * 0.5) - 1.0);
        }

        return (byte)(max - 1);
    }

    /// <summary>
    /// Вычисляет математическое ожидание яркости входной матрицы.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - математическое ожидание яркости входной матрицы.</returns>
    private static double Expectation(Matrix matrix)
    {
         int[] hist = Histogram(matrix);
         int bp_size = matrix.Data.Length;

         double expectation = 0;

         for (int i = 0; i < hist.Length; i++)
         {
             double p = (double)hist[i] / bp_size;
             expectation += p * i;
         }

         return expectation;
    }

    /// <summary>
    /// Вычисляет дисперсию яркости входной матрицы.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - дисперсия яркости.</returns>
    private static double Dispersion(Matrix matrix)
    {
         // The sample variance divides by N − 1, so a single pixel is rejected. An empty matrix is
         // not caught here.
         if ((matrix.Data.Length - 1) == 0)
         {
             throw new ArgumentException("Недопустимые размеры входной матрицы.", nameof(matrix));
         }

         double disp = 0;
         double expectation = Expectation(matrix);

         for (int i = 0; i < matrix.Data.Length; i++)
         {
             disp += Math.Pow(matrix.Data[i] - expectation, 2);
         }

        return disp / (matrix.Data.Length - 1);
    }

    /// <summary>
    /// Вычисляет среднеквадратическое отклонение яркости входной матрицы.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения - среднеквадрическое отклонение яркости.</returns>
    public static double StdDeviation(Matrix matrix)
    {
        return Math.Pow(Dispersion(matrix), 0.5);
    }

    /// <summary>
    /// Вычисляет среднеквадратическое отклонение яркости 
    /// в заданном ограничивающем прямоугольнике входной матрицы.
    /// Функция обрабатывает только выделенную область,
    /// поэтому заданный ограничивающий прямоугольник не должен выходить 
    /// за границы матрицы.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения - среднеквадратическое отклонение яркости.</returns>
    public static double StdDeviation(Matrix matrix, Rectangle rect)
    {
        if (matrix == null)
            throw new ArgumentNullException(nameof(matrix));

        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        // The region is copied into its own matrix so Dispersion, which works on whole matrices,
        // can be reused.
        var m = new Matrix(rect.Width, rect.Height);
        matrix.CopyTo(m, new Rectangle(rect.X, rect.Y, rect.Width, rect.Height));

        return Math.Pow(Dispersion(m), 0.5);
    }

    /// <summary>
    /// Выполняет сортировку матрицы счетом.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения – отсортированный массив элементов входной матрицы.</returns>
    private static int[] CountSort(Matrix matrix)
    {
        // Counting sort over the 256 byte levels: O(N) with no comparisons.
        int[] count = new int[256];
        int[] sortedArray = new int[matrix.Data.Length];

        for (int i = 0; i <= 255; ++i)
        {
            count[i] = 0;
        }

        for (int i = 0; i < matrix.Data.Length; i++)
        {
            count[matrix.Data[i]]++;
        }

        // making cummulative counts
        for (int i = 1; i <= 255; ++i)
        {
            count[i] += count[i - 1];
        }

        // sorting the array
        for (int i = (matrix.Data.Length - 1); i >= 0; i--)
        {
            sortedArray[count[matrix.Data[i]] - 1] = matrix.Data[i];
            count[matrix.Data[i]]--;
        }

        return sortedArray;
    }

    /// <summary>
    /// Выполняет поиск среднего (медианного) значения массива входной матрицы.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <returns>Результат выполнения – медианное значение массива входной матрицы.</returns>
    public static double Median(Matrix matrix)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        int[] sorted = CountSort(matrix);

        // Odd length gives the middle element. Even length averages the two middle elements, so
        // {3, 5} gives 4.0. An empty matrix fails on an index out of range.
        if ((sorted.Length % 2) != 0)
        {
            return sorted[(int)Math.Floor(sorted.Length / 2.0)]; //возвращает округлённое число в меньшую сторону
        }
        else
        {
            int index_1 = (int)Math.Floor(sorted.Length / 2.0) - 1;
            int index_2 = (int)Math.Floor(sorted.Length / 2.0);
            return ((sorted[index_1] + sorted[index_2]) / 2.0);
        }
    }

    /// <summary>
    /// Вычисляет медиану яркости входной матрицы
    /// в заданном ограничивающем прямоугольнике.
    /// </summary>
    /// <param name="matrix">Входная матрица изображения.</param>
    /// <param name="rect">Ограничивающий прямоугольник.</param>
    /// <returns>Результат выполнения - медианное значение яркости входной матрицы.</returns>
    public static double Median(Matrix matrix, Rectangle rect)
    {
        Verify.Argument.IsNotNull(matrix, nameof(matrix));

        if (rect.X < 0 || rect.Y < 0 || rect.Right > matrix.Width || rect.Bottom > matrix.Height)
        {//Обработка только в пределах заданного прямоугольника
            throw new ArgumentOutOfRangeException(nameof(rect), "Rectangle out of range");
        }

        var m = new Matrix(rect.Width, rect.Height);
        matrix.CopyTo(m, new Rectangle(rect.X, rect.Y, rect.Width, rect.Height));

        return Median(m);
    }
}

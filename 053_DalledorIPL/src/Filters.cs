using System;
using System.Numerics;

namespace Dalledor.IPL
{
    using Math = System.Math;
    /// <summary>
    /// Статический класс, содержащий различные линейные пространст-венные фильтры
    /// </summary>
    public static class Filters
    {
        /// <summary>
        /// Перечисление пространственных линейных фильтров
        /// </summary>
        public enum FilterType
        {
            Average,
            Gaussian,
            KirschHL,
            KirschVL,
            Laplasian,
            LaplasianGaussian,
            PrewittHL,
            PrewittVL,
            SobelHL,
            SobelVL,
            Unsharp
        }

        /// <summary>
        /// Вычисляет фильтр, усредняющий окрестность объекта.
        /// </summary>
        /// <param name="width">Ширина фильтра.</param>
        /// <param name="height">Высота фильтра.</param>
        /// <returns>Усредняющий фильтр.</returns>
        public static Filter Average(int width, int height)
        {
            var filter = new Filter(width, height);

            // Each weight is 1/(w*h). For example, a 3x3 mask gets 1/9 in every cell, so the
            // weights sum to 1.
            double tmp = 1d / (width * height);

            filter.Fill(tmp);

            return filter;
        }

        /// <summary>
        /// Вычисляет фильтр, задающий функцию Гаусса.
        /// </summary>
        /// <param name="width">Ширина фильтра.</param>
        /// <param name="height">Высота фильтра.</param>
        /// <param name="sigma">Половина ширины гауссиана.</param>
        /// <returns>Сглаживающий фильтр, построенный на основе функции Гаусса.</returns>
        public static Filter Gaussian(int width, int height, double sigma)
        {
            Verify.Argument.IsInRange(width >= 3, "width", "Размер маски фильтра не может быть меньше 3.");
            Verify.Argument.IsInRange(height >= 3, "height", "Размер маски фильтра не может быть меньше 3.");

            Filter filter = new Filter(width, height);

            double sum = 0;

            double maxall = double.MinValue;

            // For odd sizes the half-widths run from -r to r. For example, width 5 gives r = 2.
            int wrx = filter.Width / 2; int wry = filter.Height / 2;

            // рассчитываем сумму элементов маски
            for (int i = -wrx; i < wrx + 1; i++)
            {
                for (int j = -wry; j < wry + 1; j++)
                {
                    // The weight is exp(-(i²+j²)/(2σ²)). The centre weight is always 1. If sigma
                    // is 0, off-centre weights become 0 and the centre becomes NaN.
                    filter[i + wrx, j + wry] = Math.Exp(-((i * i + j * j) / (2 * sigma * sigma)));

                    if (maxall < filter[i + wrx, j + wry])
                    {
                        maxall = filter[i + wrx, j + wry];
                    }

                    sum += filter[i + wrx, j + wry];
                }
            }

            // корректируем маску
            for (int i = 0; i < filter.Data.Length; i++)
            {
                // Weights below Epsilon times the maximum are set to 0. The sum used for
                // normalising is still the one taken before this step.
                if (filter.Data[i] < double.Epsilon * maxall)
                {
                    filter.Data[i] = 0;
                }
            }

            // нормируем маску
            for (int i = 0; i < filter.Data.Length; i++)
            {
                // Dividing by the sum makes the weights total 1, so a flat image keeps its
                // brightness.
                filter.Data[i] /= sum;
            }

            return filter;
        }

        public static Filter Laplasian(double a)
        {
            // a must lie in [0, 1]. At a = 0 the corners are 0 and the edges are 1/4.
            Verify.Argument.IsInRange(0, a, 1, "a");

            var filter = new Filter(3, 3, new[]
            {
                a/4, (1-a)/4, a/4,
                (1-a)/4, -1, (1-a)/4,
                a/4, (1-a)/4, a/4
            });

            for (int i = 0; i < filter.Data.Length; i++)
            {
                // Scales the mask so the centre becomes -4/(a+1). For example, a = 0 gives the
                // classic 0,1,0 / 1,-4,1 / 0,1,0.
                filter.Data[i] *= 4f / (a + 1);
            }

            return filter;
        }

        /// <summary>
        /// Вычисляет фильтр LoG.
        /// </summary>
        /// <param name="width">Ширина фильтра.</param>
        /// <param name="height">Высота фильтра.</param>
        /// <param name="sigma">Половина ширины гауссиана.</param>
        /// <returns>Лапласиан гауссиана.</returns>
        public static Filter LaplasianGaussian(int width, int height, double sigma)
        {
            Verify.Argument.IsInRange(width >= 3, "width", "Размер маски фильтра не может быть меньше 3.");
            Verify.Argument.IsInRange(height >= 3, "height", "Размер маски фильтра не может быть меньше 3.");

            double sum = 0;

            int wrx = width / 2; int wry = height / 2;

            Filter filterGauss = Gaussian(width, height, sigma);

            Filter filter = new Filter(width, height);

            // рассчитываем сумму матрицы
            sum = 0;

            // The kernel values are -(i²+j²-2σ²)/σ⁴. This sum is not used later.
            for (int i = -wrx; i < wrx + 1; i++)
            {
                for (int j = -wry; j < wry + 1; j++)
                {
                    filter[i + wrx, j + wry] = -((i * i + j * j - 2 * sigma * sigma) / (Math.Pow(sigma, 4)));
                    sum += filter[i + wrx, j + wry];
                }
            }

            // создаем и обнуляем гармоническую составляющую
            double sum_harm = 0;

            // рассчитываем матрицу для фильтра и гармоническую составляющую

            for (int i = 0; i < filter.Data.Length; i++)
            {
                // Multiplying element by element by the normalised Gaussian gives the LoG shape.
                filter.Data[i] *= filterGauss.Data[i];
                sum_harm += filter.Data[i];
            }

            // ищем среднее для гармонической составляющей
            double med_h = sum_harm / (filter.Width * filter.Height);

            // Вычисляем маску LapGaussian
            for (int i = 0; i < filter.Data.Length; i++)
            {
                // Subtracting the mean makes the mask sum to 0, so flat regions give a zero
                // response.
                filter.Data[i] -= med_h;
            }

            return filter;
        }

        /// <summary>
        /// Вычисляет фильтр Превитт, чувствительный к горизонтальным линиям.
        /// </summary>
        /// <returns>Линейный фильтр Превитт.</returns>
        public static Filter PrewittHL()
        {
            return new Filter(3, 3, new double[]
                { 1,  1,  1,
                  0,  0,  0,
                 -1, -1, -1});
        }

        /// <summary>
        /// Вычисляет фильтр Превитт, чувствительный к вертикальным линиям.
        /// </summary>
        /// <returns>Линейный фильтр Превитт.</returns>
        public static Filter PrewittVL()
        {
            return new Filter(3, 3, new double[] { 1,  0, -1,
                                                   1,  0, -1,
                                                   1,  0, -1 });
        }

        /// <summary>
        /// Вычисляет фильтр Собела, чувствительный к горизонтальным перепадам.
        /// </summary>
        /// <returns>Фильтр Собела.</returns>
        public static Filter SobelHL()
        {
            return new Filter(3, 3, new double[] { 1,  2,  1,
                                                   0,  0,  0,
                                                  -1, -2, -1 });
        }

        /// <summary>
        /// Вычисляет фильтр Собела, чувствительный к вертикальным перепадам.
        /// </summary>
        /// <returns>Фильтр Собела.</returns>
        public static Filter SobelVL()
        {
            return new Filter(3, 3, new double[] {  1,  0, -1,
                                                    2,  0, -2,
                                                    1,  0, -1});
        }

        /// <summary>
        /// Вычисляет нелинейный фильтр Кирша, чувствительный к горизонталям.
        /// </summary>
        /// <returns>Фильтр Кирша.</returns>
        public static Filter KirschHL()
        {
            return new Filter(3, 3, new double[] {  5,  5,  5, 
                                                   -3,  0, -3, 
                                                   -3, -3, -3 });
        }

        /// <summary>
        /// Вычисляет нелинейный фильтр Кирша, чувствительный к вертикалям.
        /// </summary>
        /// <returns>Фильтр Кирша.</returns>
        public static Filter KirschVL()
        {
            return new Filter(3, 3, new double[] {  5, -3, -3,
                                                    5,  0, -3,
                                                    5, -3, -3 });
        }

        /// <summary>        
        /// Вычисляет фильтр, усиливающий резкость изображения.
        /// </summary>
        /// <param name="a">Переменная фильтра.</param>
        /// <returns>Фильтр повышения резкости.</returns>
        public static Filter Unsharp(double a)
        {
            Verify.Argument.IsInRange(0, a, 1, "a");

            // The weights total 5 - 4a - 4(1-a) + 4(-a)... and this works out to 1 + a, so the
            // scaling below makes them sum to 1. For example, a = 0 gives 0,-1,0 / -1,5,-1 /
            // 0,-1,0.
            var filter = new Filter(3, 3, new[] { -a,     a - 1,     -a,
                                                   a - 1, a + 5, a - 1,
                                                   -a,    a - 1,   -a,  });

            for (int i = 0; i < filter.Data.Length; i++)
            {
                filter.Data[i] *= 1 / (1 + a);
            }

            return filter;
        }
    }
}

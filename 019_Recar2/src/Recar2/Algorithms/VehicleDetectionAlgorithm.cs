/*
 * Scores an image for a vehicle using a model and settings stored as manifest resources of this
 * assembly. The constructor loads the model and reads the direction count from a 'key: value' text
 * resource, turning it into angle-bin bounds. Each Detect computes Sobel-style horizontal and
 * vertical gradients and turns them into per-pixel angles. It then counts angles per bin in four
 * quadrants of the region, divides by the region area and returns the largest model output. The
 * model and the bounds are fixed after construction and shared by all calls.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Primitives;
using Dalledor.Imaging;
using Dalledor.Modeling;
using Model = Dalledor.Modeling.Model;
using Dalledor.Primitives;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Алгоритм обнаружения автомобиля.
    /// </summary>
    public sealed class VehicleDetectionAlgorithm
    {
        /// <summary>
        /// Resolves to 'Recar2.Algorithms.model'; the model is read from '&lt;prefix&gt;.data' and
        /// the settings from '&lt;prefix&gt;.info.txt'.
        /// </summary>
        private static readonly string _namespace = $"{nameof(Recar2)}.{nameof(Algorithms)}.model";
        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        private readonly Model _model;
        /// <summary>
        /// Ascending upper bounds of the angle bins; their count is the number of values each
        /// quadrant contributes.
        /// </summary>
        private readonly double[] _intervals;

        /// <summary>
        ///     Наибольшая сторона нового изображения.
        /// </summary>
        public int BiggestSide { get; }

        /// <summary>
        ///     Инициирует экземпляр типа <see cref="VehicleDetectionAlgorithm" />.
        /// </summary>
        public VehicleDetectionAlgorithm()
        {
            _model = LoadModel();

            // BiggestSide
            var info = GetKeyValue(typeof(VehicleDetectionAlgorithm).Assembly, $"{_namespace}.info.txt");
            // The bag reads and parses the whole resource when it is built, so a line without ':'
            // or a repeated key fails there. A missing key throws FormatException, and int.Parse
            // uses the current culture.
            BiggestSide = int.Parse(info["Biggest side of new image"]);

            // Support.
            int countDirections = int.Parse(info["Count directions of gradients"]);
            // With n directions the four quadrants give 4·n features, written into an array sized
            // by the model's input count.
            _intervals = GetIntervalsValue(countDirections);
        }

        /// <summary>
        ///     Обнаружива.
        /// </summary>
        /// <param name="matrix">Матрица изображения.</param>
        /// <param name="mask">Маска матрицы.</param>
        /// <returns>Обнаружение.</returns>
        public double Detect(Matrix matrix, BinaryMatrix mask)
        {
            // Verify.
            Argument.IsNotNull(matrix, nameof(matrix));
            Argument.IsFalse(matrix.IsEmpty, nameof(matrix));
            Argument.IsNotNull(mask, nameof(mask));
            // Matching sizes matter because the gradient and angle passes index the mask with the
            // image's flat index.
            Argument.IsTrue(matrix.Size == mask.Size, $"{nameof(mask)}");

            // Features.
            double[] features = CalculateFeatures(matrix, mask);

            // Calculate.
            var processor = new ModelProcessor(_model);
            // The processor is made per call while the model is shared; the score is the largest
            // output.
            double[] outputs = new double[_model.OutputsCount];
            processor.Process(features, outputs);
            return outputs.Max();
        }

        /// <summary>
        ///     Обнаружива.
        /// </summary>
        /// <param name="matrix">Матрица изображения.</param>
        /// <param name="roi">Область, на которой выполняется анализ.</param>
        /// <returns>Обнаружение.</returns>
        public double Detect(Matrix matrix, Rectangle roi)
        {
            // Verify.
            Argument.IsNotNull(matrix, nameof(matrix));
            // No mask is used here, so gradients and angles cover the whole image, and roi only
            // picks the area split into quadrants and the divisor. It must lie inside the image,
            // since the histogram indexes the angle matrix directly.
            Argument.IsFalse(matrix.IsEmpty, nameof(matrix));

            // Features.
            double[] features = CalculateFeatures(matrix, null, roi);

            // Calculate.
            var processor = new ModelProcessor(_model);
            double[] outputs = new double[_model.OutputsCount];
            processor.Process(features, outputs);
            return outputs.Max();
        }

        /// <summary>
        ///     Загружает модель выполнения алгоритма вычисления уровня.
        /// </summary>
        /// <returns>Загруженная модель выполнения алгоритма вычисления уровня.</returns>
        private static Model LoadModel()
        {
            using var data = typeof(VehicleDetectionAlgorithm).Assembly.GetManifestResourceStream($"{_namespace}.data");
            return new ModelSerializer().Load(data);
        }

        private static double[] GetIntervalsValue(int countDirections)
        {
            var support = new double[countDirections];
            // Bounds climb from −π by 2π/n: for n = 4 they are −π/2, 0, π/2, π. Each is a bin's
            // upper bound, and the first bin also takes −π.
            double step = 2 * Math.PI / countDirections;
            double value = -Math.PI;
            for (int index = 0; index < support.Length; index++)
            {
                value += step;
                support[index] = value;
            }

            // Lifting the last bound past π keeps an Atan2 result of π, or a summed π that
            // rounding left slightly high, inside the last bin.
            support[support.Length - 1] += 0.01;
            return support;
        }

        private static KeyValueBag GetKeyValue(Assembly assembly, string path) =>
            new KeyValueBag(InternalGetKeyValue(assembly, path));

        private static KeyValuePair<string, string> GetPair(string text)
        {
            // Only the first ':' splits, so values may hold more colons, and both parts are
            // trimmed: ' A : 5 ' gives 'A' and '5'. A blank line throws.
            int index = text.IndexOf(':');
            if (index == -1)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", "Не найден разделитель ':'.", text));
            }

            string key = text.Substring(0, index).Trim();
            string value = text.Substring(index + 1).Trim();
            return new KeyValuePair<string, string>(key, value);
        }

        /// <summary>
        ///     Ридес.
        /// </summary>
        /// <param name="assembly">Assembly.</param>
        /// <param name="path">Path.</param>
        /// <returns>Результат операции.</returns>
        private static Stream Read(Assembly assembly, string path)
        {
            Argument.IsNotNull(assembly, nameof(assembly));
            Argument.IsNeitherNullNorEmpty(path, nameof(path));

            // The caller owns the returned stream; an unknown resource name throws here instead of
            // passing null on.
            Stream stream = assembly.GetManifestResourceStream(path);
            if (stream == null)
            {
                throw new InvalidOperationException($"Данные модели '{assembly.GetName().Name}:{path}' не найдены.");
            }

            return stream;
        }

        /// <summary>
        /// As an iterator this calls Read only when enumeration starts and disposes the reader and
        /// stream when enumeration ends; KeyValueBag's constructor reads it to the end.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> InternalGetKeyValue(Assembly assembly, string path)
        {
            using var reader = new StreamReader(Read(assembly, path));
            string text;
            while ((text = reader.ReadLine()) != null)
            {
                yield return GetPair(text);
            }
        }

        /// <summary>
        ///     Вычисляет отсчеты данных алгоритма.
        /// </summary>
        /// <param name="matrix">Обрабатываемый байтовый бинарный растром.</param>
        /// <param name="mask">Maска.</param>
        /// <returns>Вектор вычисленных данных.</returns>
        private double[] CalculateFeatures(Matrix matrix, BinaryMatrix mask) =>
            CalculateFeatures(matrix, mask, new Rectangle(0, 0, matrix.Width, matrix.Height));

        private double[] CalculateFeatures(Matrix matrix, BinaryMatrix mask, Rectangle roi)
        {
            // Calculate.
            var flow = CalcFlowMatrix(CalcGradients(matrix, mask), mask);

            // Calculate relative to screen quadrant.
            int halfH = roi.Width / 2;
            // halfH is half the width and halfV half the height. An odd size leaves the last
            // column or row out, e.g. width 101 gives halves of 50.
            int halfV = roi.Height / 2;
            // Each quadrant count is divided by the pixel count of the analysed region (the whole
            // image by default), e.g. 8000 for a 100×80 frame.
            int clipArea = roi.Width * roi.Height;

            // Init data.
            double[] values = new double[_model.InputsCount];

            // Quadrants run top-left, top-right, bottom-left, bottom-right, each appending its
            // bins. A 100×80 roi at (0,0) yields 50×40 parts at (0,0), (50,0), (0,40) and (50,40).
            var index = 0;
            for (int y = 0; y < 2; y++)
            {
                var top = roi.Y + (y * halfV);
                for (int x = 0; x < 2; x++)
                {
                    int left = roi.X + (x * halfH);

                    var clipRect = new Rectangle(left, top, halfH, halfV);

                    double[] counters = CalcFeaturesFragment(flow, _intervals, clipRect);

                    for (int cIndex = 0; cIndex < counters.Length; cIndex++)
                    {
                        // Since each pixel falls in at most one quadrant and one bin, the features
                        // of one image sum to at most 1.
                        values[index] = counters[cIndex] / clipArea;
                        index++;
                    }
                }
            }

            return values;
        }

        /// <summary>
        ///     Calculates the features of the fragment.
        /// </summary>
        /// <param name="matrix">Angle matrix.</param>
        /// <param name="intervals">Angle intervals.</param>
        /// <param name="clipRect">Region of interest.</param>
        /// <returns>Vehicle Detect Part Features.</returns>
        private static double[] CalcFeaturesFragment(BaseMatrix<double> matrix, double[] intervals, Rectangle clipRect)
        {
            var ladder = new double[intervals.Length];
            // middle splits the bounds so only half are scanned. A value above intervals[middle]
            // is sought from middle+1 up, otherwise from 0 to middle, and the first bound not
            // below it names its bin. A value above the last bound is not counted.
            int middle = intervals.Length / 2;

            // Anlgle run.
            for (int y = clipRect.Y; y < clipRect.Bottom; y++)
            {
                // The angle matrix's width is the row stride, so clipRect must lie inside it.
                int yStart = y * matrix.Width;
                for (int x = clipRect.X; x < clipRect.Right; x++)
                {
                    int index = yStart + x;
                    // With n = 4 (bounds −π/2, 0, π/2, π+0.01, middle index 2), 2.0 lands in bin
                    // 3. Both −0.3 and 0, the Atan2(0, 0) result, land in bin 1.
                    double value = matrix.Data[index];

                    // Increment back.
                    if (value > intervals[middle])
                    {
                        for (int cIndex = middle + 1; cIndex < intervals.Length; cIndex++)
                        {
                            if (value <= intervals[cIndex])
                            {
                                ladder[cIndex]++;
                                break;
                            }
                        }

                        continue;
                    }

                    // Increment front.
                    for (int cIndex = 0; cIndex <= middle; cIndex++)
                    {
                        if (value <= intervals[cIndex])
                        {
                            ladder[cIndex]++;
                            break;
                        }
                    }
                }
            }

            return ladder;
        }

        /// <summary>
        ///     Calculates the gradient of the luminance.
        /// </summary>
        /// <param name="matrix">Image matrix.</param>
        /// <param name="mask">Mask.</param>
        /// <returns>The gradient of pixel illumination.</returns>
        private static HVGradient CalcGradients(Matrix matrix, BinaryMatrix mask)
        {
            DoubleMatrix horizontal = CalcHGradient(matrix, mask);
            DoubleMatrix vertical = CalcVGradient(matrix, mask);
            return new HVGradient(horizontal, vertical);
        }

        private static DoubleMatrix CalcVGradient(Matrix matrix, BinaryMatrix mask)
        {
            // With no mask, ?? true computes every position; with one, a position is written only
            // if its own mask entry is set.
            bool[] maskdata = mask?.Data;

            // 1 chrome
            var chrome = new DoubleMatrix(matrix.Width, matrix.Height);
            // The first pass takes the pixel above minus the pixel below. Rows 1 to Height−3 keep
            // both reads inside the data, and the last column is not visited.
            for (int i = 1; i < matrix.Height - 2; i++)
            {
                int ibegin = i * matrix.Width;
                for (int j = 0; j < matrix.Width - 1; j++)
                {
                    if ((maskdata?[ibegin] ?? true))
                    {
                        chrome.Data[ibegin] = matrix.Data[ibegin - matrix.Width] - matrix.Data[ibegin + matrix.Width];
                    }

                    ibegin++;
                }
            }

            // 2 chrome
            var bychrome = new DoubleMatrix(matrix.Width, matrix.Height);
            // The second pass weights the left, centre and right differences 1, 2, 1, the Sobel
            // smoothing. Columns 1 to Width−3 keep the side reads in the row.
            for (int i = 0; i < matrix.Height - 1; i++)
            {
                int ibegin = i * matrix.Width + 1;
                for (int j = 1; j < matrix.Width - 2; j++)
                {
                    if ((maskdata?[ibegin] ?? true))
                    {
                        bychrome.Data[ibegin] = chrome.Data[ibegin - 1] + (2 * chrome.Data[ibegin]) + chrome.Data[ibegin + 1];
                    }

                    ibegin++;
                }
            }

            return bychrome;
        }

        /// <summary>
        /// Mirrors CalcVGradient: left minus right over columns 1 to Width−3, then 1, 2, 1
        /// smoothing down the column over rows 1 to Height−3. Brightness rising to the right gives
        /// a negative value.
        /// </summary>
        private static DoubleMatrix CalcHGradient(Matrix matrix, BinaryMatrix mask)
        {
            bool[] maskdata = mask?.Data;

            // 1 chrome
            var chrome = new DoubleMatrix(matrix.Width, matrix.Height);
            double[] chromedata = chrome.Data;
            for (int i = 0; i < matrix.Height - 1; i++)
            {
                int ibegin = i * matrix.Width + 1;
                for (int j = 1; j < matrix.Width - 2; j++)
                {
                    if ((maskdata?[ibegin] ?? true))
                    {
                        chromedata[ibegin] = matrix.Data[ibegin - 1] - matrix.Data[ibegin + 1];
                    }

                    ibegin++;
                }
            }

            // 2 chrome
            var bychrome = new DoubleMatrix(matrix.Width, matrix.Height);
            for (int i = 1; i < matrix.Height - 2; i++)
            {
                int ibegin = i * matrix.Width;
                for (int j = 0; j < matrix.Width - 1; j++)
                {
                    if ((maskdata?[ibegin] ?? true))
                    {
                        // For example, first-pass values 5 above, −10 here and 5 below give 5 − 20
                        // + 5 = −10.
                        bychrome.Data[ibegin] = chrome.Data[ibegin - matrix.Width] + (2 * chrome.Data[ibegin]) + chrome.Data[ibegin + matrix.Width];
                    }

                    ibegin++;
                }
            }

            return bychrome;
        }

        /// <summary>
        ///     Calculates the angles of the gradient vector for each point.
        /// </summary>
        /// <param name="gradient">Gradient of brightness.</param>
        /// <param name="mask">Mask.</param>
        /// <returns>The angles of the gradient vector for each point.</returns>
        private static BaseMatrix<double> CalcFlowMatrix(HVGradient gradient, BinaryMatrix mask)
        {
            var help = new DoubleMatrix(gradient.Width, gradient.Height);
            for (int index = 0; index < help.Data.Length; index++)
            {
                if (mask?.Data[index] ?? true)
                {
                    // Atan2(vertical, horizontal) lies in [−π, π]; vertical 0 and horizontal −30
                    // give π, which the raised last bound keeps in the last bin. Masked-out
                    // positions stay unwritten but are still counted by the histogram.
                    help.Data[index] = Math.Atan2(gradient.Vertical.Data[index], gradient.Horizontal.Data[index]);
                }
            }

            return help;
        }
    }
}

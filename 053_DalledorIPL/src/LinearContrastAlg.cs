/*
 * Stretches brightness so that a chosen band of levels maps onto 0 to 255. Process and ProcessHist
 * freeze the configuration for one frame and dispatch on the matrix pair. Grayscale frames are
 * stretched directly. Color frames are converted to YIQ in a shared buffer, only their Y channel
 * is stretched, and they are converted back to RGB. Both paths build a 256-bin histogram of input
 * brightness. They find b0 upward from X0 and bn downward from Xn by skipping K1 and K2 of the
 * pixels, then map linearly between b0 and bn.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Verify;
using Dalledor.Setup;
using System;
using System.Reflection;

namespace Dalledor.IPL
{
    /// <summary>
    ///     Реализует улучшение контрастности цветных и монохромных видеокадров методом линейного контрастирования.
    /// </summary>
    /// <remarks>
    ///     Суть метода заключается в последовательном применении следующей формулы для каждого пикселя:
    ///         <code>I2 = (I1 - x0) * 255 / (xn - x0)</code>
    /// </remarks>
    public class LinearContrastAlg : IVideoFrameProcessor
    {
        /// <summary>
        /// Never null, because the constructor sets it and the setter rejects null.
        /// </summary>
        private LinearContrastAlgConfiguration _configuration;
        /// <summary>
        ///     Получает/(задает) параметры алгоритма контрастирования.
        /// </summary>
        public LinearContrastAlgConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                Argument.IsNotNull(value, "value");
                _configuration = value;
            }
        }
        private static readonly ILog Log = LogManager.GetLog(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Reused YIQ buffer for color frames, resized to each frame; access to it is serialized by
        /// locking on it.
        /// </summary>
        private readonly BaseMatrix<ColorYIQ> _yiqMatrix = new BaseMatrix<ColorYIQ>();

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="LinearContrastAlg" />.
        /// </summary>
        public LinearContrastAlg()
        {
            _configuration = new LinearContrastAlgConfiguration();
        }

        /// <summary>
        ///     Обрабатывает видеокадр.
        /// </summary>
        /// <param name="input">Обрабатываемый видеокадр.</param>
        /// <param name="output">Матрица, в которую будет записан результат обработки.</param>
        /// <returns>
        ///     В случае успеха возвращает <c>true</c>, иначе <c>false</c>
        /// </returns>
        public bool Process(IImageMatrix input, IImageMatrix output)
        {
            Argument.IsNotNull(input, "input");
            Argument.IsNotNull(output, "output");

            var cfg = Configuration;
            // The configuration stays frozen for the whole frame and is unfrozen in finally, even
            // on an early return or an exception.
            cfg.Freeze();
            try
            {
                if (cfg.IsActive)
                {
                    // Both matrices must be of the same kind; for a mixed pair the method returns
                    // false and does not write the output.
                    if (input is Matrix && output is Matrix)
                        LinearContrastGrayscale((Matrix)input, (Matrix)output, cfg);
                    else if (input is ColorMatrix && output is ColorMatrix)
                        LinearContrastColor((ColorMatrix)input, (ColorMatrix)output, cfg);
                    else
                        return false;
                    return true;
                }
            }
            finally
            {
                cfg.Unfreeze();
            }
            // Reached when the configuration is inactive; the output is not written.
            return false;
        }

        /// <summary>
        ///     Обрабатывает видеокадр и возвращает его гистограмму.
        /// </summary>
        /// <param name="input">Обрабатываемый видеокадр.</param>
        /// <param name="output">Матрица, в которую будет записан результат обработки.</param>
        /// <returns>
        ///     Если кадр успешно обработан, метод возвращает его гистограмму.
        ///     В противном случае возвращает null.
        /// </returns>
        internal int[] ProcessHist(IImageMatrix input, IImageMatrix output)
        {
            Argument.IsNotNull(input, "input");
            Argument.IsNotNull(output, "output");
            var cfg = Configuration;
            cfg.Freeze();
            try
            {
                if (cfg.IsActive)
                {
                    // Uses the same dispatch as Process but returns the input brightness
                    // histogram; null means the configuration is inactive or the matrix pair is
                    // unsupported.
                    if (input is Matrix && output is Matrix)
                        return LinearContrastGrayscale((Matrix)input, (Matrix)output, cfg);
                    if (input is ColorMatrix && output is ColorMatrix)
                        return LinearContrastColor((ColorMatrix)input, (ColorMatrix)output, cfg);
                }
            }
            finally
            {
                cfg.Unfreeze();
            }
            return null;
        }

        private int[] LinearContrastColor(ColorMatrix baseMatrix, ColorMatrix resMatrix,
            LinearContrastAlgConfiguration configuration)
        {
            // The lock covers the whole round trip because _yiqMatrix is both the source and the
            // destination, and concurrent calls share it.
            lock (_yiqMatrix)
            {
                Utils.RGBtoYIQ(baseMatrix, _yiqMatrix);
                var result = LinearContrastYIQ(_yiqMatrix, _yiqMatrix, configuration);
                Utils.YIQtoRGB(_yiqMatrix, resMatrix);
                return result;
            }
        }

        private int[] LinearContrastGrayscale(Matrix baseMatrix, Matrix resMatrix,
            LinearContrastAlgConfiguration configuration)
        {
            // Returned even if stretching fails partway, because the catch below only logs the
            // error.
            int[] grads = new int[256];
            try
            {
                resMatrix.Resize(baseMatrix.Width, baseMatrix.Height);

                int length = baseMatrix.Data.Length;
                var baseData = baseMatrix.Data;
                var resData = resMatrix.Data;

                for (int i = 0; i < length; i++)
                {
                    // Byte values index the 256 bins directly, so no range check is needed.
                    grads[baseData[i]]++;
                }

                int tmp = 0;
                int b0 = 0;
                // v1 is the number of pixels to skip at the dark end; for example, 10000 pixels
                // with K1 = 0.01 gives 100.
                double v1 = length * configuration.K1; //верхней/нижней отбрасываемой части
                // Bins are added from X0 upward until the running total exceeds v1, and b0 ends
                // one past the bin that crossed it. For example, with X0 = 0, v1 = 100 and bins 50
                // and 60, b0 = 2. If the total never exceeds v1, b0 stays at 255.
                for (b0 = configuration.X0; b0 < 255; b0++)
                {
                    if (tmp > v1) break;
                    tmp += grads[b0];
                }

                tmp = 0;
                int bn = 0;
                double vn = length * configuration.K2;
                // Mirrors the lower search, moving down from Xn; bn ends at -1 if the total never
                // exceeds vn.
                for (bn = configuration.Xn; bn >= 0; bn--)
                {
                    if (tmp > vn) break;
                    tmp += grads[bn];
                }

                byte clr = 0;
                // Slope of the mapping; for example, b0 = 20 and bn = 220 give 255 / 200 = 1.275.
                // Equal bounds give infinity and a one-level gap gives 255, and both cases are
                // capped at 255.
                double rat = 255.0 / (bn - b0);
                if (rat > 255 || double.IsInfinity(rat))
                    rat = 255;
                for (int i = 0; i < length; i++)
                {
                    clr = baseData[i];
                    // Levels below b0 become black and levels above bn become white. With the
                    // numbers above, level 120 maps to (120 - 20) * 1.275 = 127.5, which
                    // Convert.ToByte rounds to 128.
                    if (clr < b0)
                        resData[i] = 0;
                    else if (clr > bn)
                        resData[i] = 255;
                    else
                        resData[i] = Convert.ToByte((clr - b0) * rat + 0);
                }
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("Ошибка контрастирования.", e);
            }
            return grads;
        }

        private int[] LinearContrastYIQ(BaseMatrix<ColorYIQ> baseMatrix, BaseMatrix<ColorYIQ> resMatrix,
                                        LinearContrastAlgConfiguration configuration)
        {
            int[] grads = new int[256];
            try
            {
                resMatrix.Resize(baseMatrix.Width, baseMatrix.Height);

                int length = baseMatrix.Data.Length;
                var baseData = baseMatrix.Data;
                var resData = resMatrix.Data;

                for (int i = 0; i < length; i++)
                {
                    grads[baseData[i].Y]++;
                }

                int tmp = 0;
                int b0 = 0;
                double v1 = length * configuration.K1; //верхней/нижней отбрасываемой части
                for (b0 = configuration.X0; b0 < 255; b0++)
                {
                    if (tmp > v1) break;
                    tmp += grads[b0];
                }

                tmp = 0;
                int bn = 0;
                double vn = length * configuration.K2;
                for (bn = configuration.Xn; bn >= 0; bn--)
                {
                    if (tmp > vn) break;
                    tmp += grads[bn];
                }

                byte clr = 0;
                double rat = 255.0 / (bn - b0);
                if (rat > 255 || double.IsInfinity(rat))
                    rat = 255;
                for (int i = 0; i < length; i++)
                {
                    clr = baseData[i].Y;
                    // Here levels equal to b0 or bn are clipped as well, and the cast truncates
                    // instead of rounding, so 127.5 becomes 127.
                    if (clr <= b0)
                        resData[i].Y = 0;
                    else if (clr >= bn)
                        resData[i].Y = 255;
                    else
                        resData[i].Y = (byte)((clr - b0) * rat + 0);
                }
            }
            catch (Exception e) when (!e.IsCritical())
            {
                Log.Error("Ошибка контрастирования.", e);
            }
            return grads;
        }
    }
}

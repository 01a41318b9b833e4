using Dalledor;
using Dalledor.Imaging;
using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Algorithms
{
    internal static class Extensions
    {
        /// <summary>
        /// Copies one interlaced field of matrix into resizeMatrix, resizing it first if needed.
        /// With keepAspectRatio every second column is also dropped, so a 640x480 frame becomes
        /// 320x240. Otherwise the width is kept (640x240).
        /// </summary>
        public static void DownsampleMatrix<T>(this BaseMatrix<T> matrix, BaseMatrix<T> resizeMatrix,
            bool keepAspectRatio = true, FrameField displayedField = FrameField.Even) where T : struct
        {
            Argument.IsNotNull(matrix, "matrix");
            Argument.IsNotNull(resizeMatrix, "resizeMatrix");

            var sourceIndex = 0;
            var additionalWidth = matrix.Width % 2;
            var resizeMatrixWidth = keepAspectRatio ? matrix.Width / 2 : matrix.Width;
            var resizeMatrixHeight = matrix.Height / 2;
            // The Even field starts at source row 1 and the Odd field at row 0. Each then steps
            // two rows at a time.
            if (displayedField == FrameField.Even)
            {
                sourceIndex += matrix.Width;
            }
            else if (displayedField == FrameField.Odd)
            {
                // The Odd field takes rows 0, 2, 4, … so an odd height gains one row. A height of
                // 5 gives 3 rows for Odd, but 5/2 = 2 rows for Even.
                if (matrix.Height % 2 != 0)
                {
                    resizeMatrixHeight++;
                }
            }
            else
            {
                // Any other field value sizes the output to 0x0 and returns before copying.
                resizeMatrixWidth = 0;
                resizeMatrixHeight = 0;
            }

            // Resize is called only when the size differs, so a destination reused for same-sized
            // frames keeps its size untouched.
            if (resizeMatrix.Width != resizeMatrixWidth || resizeMatrix.Height != resizeMatrixHeight)
            {
                resizeMatrix.Resize(resizeMatrixWidth, resizeMatrixHeight);
            }
            if (displayedField == FrameField.None)
            {
                return;
            }

            var source = matrix.Data;
            var dest = resizeMatrix.Data;
            var destIndex = 0;
            // The destination is filled row-major and contiguously, so one end index bounds the
            // whole copy.
            var destEndIndex = destIndex + resizeMatrixWidth*resizeMatrixHeight;

            if (keepAspectRatio)
            {
                while (destIndex != destEndIndex)
                {
                    var tmpIndex = destIndex;
                    var tmpEndIndex = tmpIndex + resizeMatrixWidth;
                    while (tmpIndex != tmpEndIndex)
                    {
                        dest[tmpIndex++] = source[sourceIndex];
                        // Only even columns are taken. With an odd width the last column is
                        // dropped: width 5 reads columns 0 and 2.
                        sourceIndex += 2;
                    }
                    destIndex += resizeMatrixWidth;
                    // The inner loop moved 2*resizeMatrixWidth = Width - additionalWidth. Adding
                    // Width + additionalWidth brings the total to 2*Width, which skips the other
                    // field's row. For width 5: 4 + (5 + 1) = 10.
                    sourceIndex += matrix.Width + additionalWidth;
                }
            }
            else
            {
                while (destIndex != destEndIndex)
                {
                    var tmpIndex = destIndex;
                    var tmpEndIndex = tmpIndex + resizeMatrixWidth;
                    while (tmpIndex != tmpEndIndex)
                    {
                        dest[tmpIndex++] = source[sourceIndex++];
                    }
                    destIndex += resizeMatrixWidth;
                    // The inner loop already moved Width, so this completes the 2*Width step to
                    // the next row of the same field.
                    sourceIndex += matrix.Width;
                }
            }
        }
    }

    /// <summary>
    /// Settings for MotionDetectionAlg. FetchCore and ApplyCore must map the same properties both
    /// ways: KSpecialPoint is paired with SpecialPointFrameCount.
    /// </summary>
    public sealed class MotionDetectionAlgSettings : AlgorithmSettingsBase<MotionDetectionAlg>
    {
        #region Defaults

        private static class Defaults
        {
            public const bool IsDownsample = true;
            public const int KM = 200;
            public const int KSpecialPoint = 50;
            public const double AMotion = 3.0;
            public const double InertiaKoef = 0.5;
            public const int InertiaFramesCount = 3;
            public const double AM = 1.2d;
            public const double CoefMinThreshold = 0.05d;
            public const double CoefMaxThreshold = 0.95d;
            public const int SpecialPointThresholdAddition = 7;
        }

        #endregion

        public MotionDetectionAlgSettings(VideoChannelMode mode) : base(mode)
        {
        }

        #region Settings

        /// <summary> Уменьшать размер кадра или нет. </summary>
        public BooleanSetting IsDownsample { get; set; }

        /// <summary> Привыкание фона. Количество кадров. </summary>
        public IntegerSetting KM { get; private set; }

        /// <summary> Коэф. для расчета: IsMotion >= _aMotion*Fon. </summary>
        public DoubleSetting AMotion { get; private set; }

        /// <summary> Привыкание для кол-ва точек с движением. Количество кадров. </summary>
        public IntegerSetting KSpecialPoint { get; private set; }

        /// <summary> Коэффициент инерции. </summary>
        public DoubleSetting InertiaCoefficientoef { get; private set; }

        /// <summary> Количество кадров учитываемых при расчете инерции. </summary>
        public IntegerSetting InertiaFramesCount { get; private set; }

        /// <summary> Коэф. для расчета доверительного интервала. </summary>
        public DoubleSetting AM { get; private set; }

        /// <summary> Добавка к порогу определения специальных точек в пикселях. </summary>
        public IntegerSetting SpecialPointThresholdAddition { get; set; }

        /// <summary> Коэффициент для расчета нижнего порога количества точек с движением, необходимых для
        /// обнаружения движения. </summary>
        public DoubleSetting CoefMinThreshold { get; private set; }

        /// <summary> Коэффициент для расчета верхнего порога количества точек с движением, необходимых для
        /// обнаружения движения. </summary>
        public DoubleSetting CoefMaxThreshold { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// SetDefaults runs before the build, so the returned algorithm carries the default values.
        /// </summary>
        public static MotionDetectionAlg CreateAlgorithm(VideoChannelMode mode)
        {
            var settings = new MotionDetectionAlgSettings(mode);
            settings.SetDefaults();

            return settings.CreateAlgorithm();
        }

        public MotionDetectionAlg CreateAlgorithm()
        {
            var alg = new MotionDetectionAlg();

            ApplyCore(alg);

            return alg;
        }

        #endregion

        #region Overrides

        protected override System.Collections.Generic.IEnumerable<IGeneralSetting> CreateSettings(
            VideoChannelMode mode)
        {
            // The literals 200 and 50 for KM and KSpecialPoint, and true for IsDownsample, equal
            // the values in Defaults. Keep them in step.
            return new IGeneralSetting[]
            {
                IsDownsample = new BooleanSetting("IsDownsample", "Уменьшать изображение", true),
                KM =
                    new IntegerSetting("KM", "Коэффициент привыкания фона", "{0} кадров", 0, 1000000, 200
                        ),
                AMotion =
                    new DoubleSetting("AMotion", "Коэф. для расчета: IsMotion >= _aMotion*Fon", "{0}",
                        0, 1000000, 1, Defaults.AMotion),
                KSpecialPoint =
                    new IntegerSetting("KSpecialPoint",
                        "Коэффициент привыкания для кол-ва точек с движением", "{0} кадров", 0, 1000000, 50
                        ),
                InertiaCoefficientoef =
                    new DoubleSetting("InertiaCoefficient", "", "{0}", 0, 1000000, 1,
                        Defaults.InertiaKoef)
                    {
                        Description =
                            "Движение обнаруживается, если оно есть больше чем на InertiaFramesCount*InertiaKoef кадрах " +
                            "из последних InertiaFramesCount кадров."
                    },
                InertiaFramesCount =
                    new IntegerSetting("InertiaFramesCount", "Количество кадров для инерции", "{0}",
                        0, 1000000, Defaults.InertiaFramesCount),
                AM =
                    new DoubleSetting("AM", "Коэффициент для расчета доверительного интервала для " +
                                                           "всего изображения", "{0}", 0, 1000000, 1, Defaults.AM),
                SpecialPointThresholdAddition =
                    new IntegerSetting("SpecialPointThresholdAddition",
                        "Добавка к порогу опредления специальных точек в пикселях",
                        "{0} пикселей", 0, 100, Defaults.SpecialPointThresholdAddition),
                CoefMinThreshold =
                    new DoubleSetting("CoefMinThreshold",
                                                     "Коэффициент для расчета нижнего порога количества точек с " +
                                                     "движением, необходимых для обнаружения движения", "{0}", 0,
                        1, 0.001, Defaults.CoefMinThreshold),
                CoefMaxThreshold =
                    new DoubleSetting("CoefMaxThreshold",
                                                     "Коэффициент для расчета нижнего порога количества точек с " +
                                                     "движением, необходимых для обнаружения движения", "{0}", 0,
                        1, 0.001, Defaults.CoefMaxThreshold)
            };
        }

        /// <summary>
        /// Copies the algorithm's current values into the settings. This is the reverse of
        /// ApplyCore.
        /// </summary>
        protected override void FetchCore(MotionDetectionAlg algorithm)
        {
            IsDownsample.Value = algorithm.IsDownsample;
            KM.Value = algorithm.KM;
            AM.Value = algorithm.AM;
            AMotion.Value = algorithm.AMotion;
            KSpecialPoint.Value = algorithm.SpecialPointFrameCount;
            InertiaCoefficientoef.Value = algorithm.InertiaKoef;
            InertiaFramesCount.Value = algorithm.InertiaFramesCount;
            SpecialPointThresholdAddition.Value = algorithm.SpecialPointThresholdAddition;
            CoefMinThreshold.Value = algorithm.CoefMinThreshold;
            CoefMaxThreshold.Value = algorithm.CoefMaxThreshold;
        }

        protected override void ApplyCore(MotionDetectionAlg algorithm)
        {
            algorithm.IsDownsample = IsDownsample.Value;
            algorithm.KM = KM.Value;
            algorithm.AM = AM.Value;
            algorithm.AMotion = AMotion.Value;
            algorithm.SpecialPointFrameCount = KSpecialPoint.Value;
            algorithm.InertiaKoef = InertiaCoefficientoef.Value;
            algorithm.InertiaFramesCount = InertiaFramesCount.Value;
            algorithm.SpecialPointThresholdAddition = SpecialPointThresholdAddition.Value;
            algorithm.CoefMinThreshold = CoefMinThreshold.Value;
            algorithm.CoefMaxThreshold = CoefMaxThreshold.Value;
        }

        #endregion
    }
}

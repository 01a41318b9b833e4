/*
 * Keeps the tunable values of MotionDetectionAlg as named settings for a video channel mode and
 * moves them to and from an algorithm instance. CreateSettings builds the ten setting objects and
 * stores each in its property. FetchCore reads an algorithm's values into them, and ApplyCore
 * writes them back over the same ten pairs in the other direction. CreateAlgorithm applies the
 * current values to a new algorithm; its static form first resets a fresh settings object to
 * defaults. The properties are assigned only inside CreateSettings, so fetching or applying relies
 * on it having run.
 */
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Algorithms
{
    public sealed class MotionDetectionAlgSettings : AlgorithmSettingsBase<MotionDetectionAlg>
    {
        #region Defaults

        /// <summary>
        /// Defaults of the settings. CreateSettings passes seven of them as a setting's last
        /// argument; IsDownsample, KM and KSpecialPoint are written there as literals of the same
        /// values (true, 200, 50).
        /// </summary>
        private static class Defaults
        {
            public const bool IsDownsample = true;
            public const int KM = 200;
            public const int KSpecialPoint = 50;
            public const double AMotion = 3.0;
            /// <summary>
            /// With InertiaFramesCount, by the description the setting carries: motion counts when
            /// it appears on more than 3 × 0.5 = 1.5 of the last 3 frames, that is on at least 2 of
            /// them.
            /// </summary>
            public const double InertiaKoef = 0.5;
            public const int InertiaFramesCount = 3;
            public const double AM = 1.2d;
            /// <summary>
            /// Lower and upper coefficients of the count of motion points that decides detection,
            /// 0.05 and 0.95 by their settings' descriptions.
            /// </summary>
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
        /// A shortcut for an algorithm with default values. SetDefaults must come before
        /// CreateAlgorithm, or the new algorithm takes whatever values the fresh settings hold.
        /// </summary>
        public static MotionDetectionAlg CreateAlgorithm(VideoChannelMode mode)
        {
            var settings = new MotionDetectionAlgSettings(mode);
            settings.SetDefaults();

            return settings.CreateAlgorithm();
        }

        /// <summary>
        /// Each call gives a new algorithm holding a snapshot of the current values; later changes
        /// to the settings reach it only through another ApplyCore.
        /// </summary>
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
            // Each assignment both stores the setting in its property and puts the same object
            // into the returned array. InertiaCoefficientoef is stored under the key
            // "InertiaCoefficient", so the property name and the key differ.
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
        /// Mirrors ApplyCore pair for pair. A new setting must be added here, in ApplyCore and in
        /// CreateSettings, or its value is lost one way.
        /// </summary>
        protected override void FetchCore(MotionDetectionAlg algorithm)
        {
            IsDownsample.Value = algorithm.IsDownsample;
            KM.Value = algorithm.KM;
            AM.Value = algorithm.AM;
            AMotion.Value = algorithm.AMotion;
            // The KSpecialPoint setting holds the algorithm's SpecialPointFrameCount.
            KSpecialPoint.Value = algorithm.SpecialPointFrameCount;
            // InertiaCoefficientoef holds the algorithm's InertiaKoef.
            InertiaCoefficientoef.Value = algorithm.InertiaKoef;
            InertiaFramesCount.Value = algorithm.InertiaFramesCount;
            SpecialPointThresholdAddition.Value = algorithm.SpecialPointThresholdAddition;
            CoefMinThreshold.Value = algorithm.CoefMinThreshold;
            CoefMaxThreshold.Value = algorithm.CoefMaxThreshold;
        }

        /// <summary>
        /// Copies every setting's value into the algorithm; the algorithm's own values are
        /// overwritten, with none kept.
        /// </summary>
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

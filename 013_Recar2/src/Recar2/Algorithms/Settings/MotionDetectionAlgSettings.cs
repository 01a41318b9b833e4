/*
 * Holds eight motion-detection tuning values as bounded, editable settings and converts them to
 * and from MotionDetectionAlgParameters. The instance constructor builds one setting per value
 * from the static Metadata class, which fixes name, label, display format, interval, default and
 * step once for all instances. Most labels are fixed Russian strings, and only
 * InertiaCoefficient's label is looked up through the localization scope. GetSnapshot gathers the
 * current values into a new parameters object, and Fetch copies a parameters object back, field by
 * field.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.Settings;

public sealed class MotionDetectionAlgSettings : AlgorithmSettingsBase<MotionDetectionAlgParameters>
{
    private static readonly LocalizationScope LocalizationScope;

    /// <summary>
    /// Runs before the first instance exists, so LocalizationScope is set by the time Metadata's
    /// static constructor combines it with a name for InertiaCoefficient's label.
    /// </summary>
    static MotionDetectionAlgSettings()
    {
        LocalizationScope = new LocalizationScope("Recar2.MotionDetection.Settings");
        Locales.LoadFromAssembly(typeof(MotionDetectionAlgSettings).Assembly);
    }

    public MotionDetectionAlgSettings()
    {
        // Each assignment both fills a get-only property and supplies an array element, so
        // Settings and the typed properties refer to the same setting objects. The array order is
        // the order of this list.
        Settings = new ISetting[]
        {
            KM = new IntegerSetting(Metadata.KM),
            AMotion = new DoubleSetting(Metadata.AMotion),
            InertiaCoefficient = new DoubleSetting(Metadata.InertiaCoefficient),
            InertiaFramesCount = new IntegerSetting(Metadata.InertiaFramesCount),
            AM = new DoubleSetting(Metadata.AM),
            SpecialPointThresholdAddition = new IntegerSetting(Metadata.SpecialPointThresholdAddition),
            CoefMinThreshold = new DoubleSetting(Metadata.CoefMinThreshold),
            CoefMaxThreshold = new DoubleSetting(Metadata.CoefMaxThreshold),
        };
    }

    [NotNull]
    public IIntervalSetting<int> SpecialPointThresholdAddition { get; }

    [NotNull]
    public IIntervalSetting<int> KM { get; }

    [NotNull]
    public IIntervalSetting<double> AMotion { get; }

    [NotNull]
    public IIntervalSetting<double> InertiaCoefficient { get; }

    [NotNull]
    public IIntervalSetting<int> InertiaFramesCount { get; }

    [NotNull]
    public IIntervalSetting<double> AM { get; }

    [NotNull]
    public IIntervalSetting<double> CoefMinThreshold { get; }

    [NotNull]
    public IIntervalSetting<double> CoefMaxThreshold { get; }

    /// <summary>
    /// The null check comes first, so no Value is assigned before the argument is verified. Every
    /// one of the eight fields is copied, which makes this the inverse of GetSnapshot.
    /// </summary>
    public override void Fetch(MotionDetectionAlgParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        KM.Value = parameters.KM;
        AM.Value = parameters.AM;
        AMotion.Value = parameters.AMotion;
        InertiaCoefficient.Value = parameters.InertiaCoefficient;
        InertiaFramesCount.Value = parameters.InertiaFramesCount;
        SpecialPointThresholdAddition.Value = parameters.SpecialPointThresholdAddition;
        CoefMinThreshold.Value = parameters.CoefMinThreshold;
        CoefMaxThreshold.Value = parameters.CoefMaxThreshold;
    }

    /// <summary>
    /// The values are passed by position, and the constructor's order differs from the read order.
    /// AM goes fifth, after inertiaFramesCount, even though it is read second here, so reordering
    /// these arguments would silently swap values of the same type.
    /// </summary>
    public override MotionDetectionAlgParameters GetSnapshot()
    {
        var km = KM.Value;
        var am = AM.Value;
        var aMotion = AMotion.Value;
        var inertiaCoefficient = InertiaCoefficient.Value;

        var inertiaFramesCount = InertiaFramesCount.Value;
        var specialPointThresholdAddition = SpecialPointThresholdAddition.Value;

        return new MotionDetectionAlgParameters(km, aMotion, inertiaCoefficient, inertiaFramesCount, am, specialPointThresholdAddition, CoefMinThreshold.Value, CoefMaxThreshold.Value);
    }

    private static class Metadata
    {
        static Metadata()
        {
            // KM accepts whole counts from 0 to 1000000. Its format string appends a word after
            // the number, so a value of 25 displays with that unit text.
            KM = new IntervalSettingMetadata<int>
            {
                Name = nameof(KM),
                DisplayNameSource = new ConstantString("Коэффициент привыкания фона"),
                FormatString = "{0} кадров",
                MinimumValue = 0,
                MaximumValue = 1000000,
                DefaultValue = MotionDetectionAlgParameters.Defaults.KM,
                Step = 1
            };
            AMotion = new IntervalSettingMetadata<double>
            {
                Name = nameof(AMotion),
                DisplayNameSource = new ConstantString("Коэф. для расчета: IsMotion >= _aMotion*Fon"),
                FormatString = "{0}",
                MinimumValue = 0.0,
                MaximumValue = 1000000.0,
                DefaultValue = MotionDetectionAlgParameters.Defaults.AMotion,
                Step = 1.0
            };
            // By its description, motion counts only if it appears on more than InertiaFramesCount
            // times this coefficient frames out of the last InertiaFramesCount frames. For
            // example, 10 frames and 0.5 means more than 5 of the last 10 frames.
            InertiaCoefficient = new IntervalSettingMetadata<double>
            {
                Name = nameof(InertiaCoefficient),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(InertiaCoefficient)),
                FormatString = "{0}",
                MinimumValue = 0.0,
                MaximumValue = 1000000.0,
                DefaultValue = MotionDetectionAlgParameters.Defaults.InertiaCoefficient,
                Step = 1.0,
                DescriptionSource = new ConstantString("Движение обнаруживается, если оно есть больше чем на InertiaFramesCount*InertiaKoef кадрах из последних InertiaFramesCount кадров.")
            };
            InertiaFramesCount = new IntervalSettingMetadata<int>
            {
                Name = nameof(InertiaFramesCount),
                DisplayNameSource = new ConstantString("Количество кадров для инерции"),
                FormatString = "{0}",
                MinimumValue = 0,
                MaximumValue = 1000000,
                DefaultValue = MotionDetectionAlgParameters.Defaults.InertiaFramesCount,
                Step = 1
            };
            AM = new IntervalSettingMetadata<double>
            {
                Name = nameof(AM),
                DisplayNameSource = new ConstantString("Коэффициент для расчета доверительного интервала для всего изображения"),
                FormatString = "{0}",
                MinimumValue = 0.0,
                MaximumValue = 1000000.0,
                DefaultValue = MotionDetectionAlgParameters.Defaults.AM,
                Step = 1.0
            };
            // A whole pixel count from 0 to 100. The format string adds a unit word after the
            // number.
            SpecialPointThresholdAddition = new IntervalSettingMetadata<int>
            {
                Name = nameof(SpecialPointThresholdAddition),
                DisplayNameSource = new ConstantString("Добавка к порогу определения специальных точек в пикселях"),
                FormatString = "{0} пикселей",
                MinimumValue = 0,
                MaximumValue = 100,
                DefaultValue = MotionDetectionAlgParameters.Defaults.SpecialPointThresholdAddition,
                Step = 1
            };
            // Ranges from 0.0 to 1.0 in 0.001 steps, giving 1001 positions. Its interval is set
            // independently of CoefMaxThreshold's interval.
            CoefMinThreshold = new IntervalSettingMetadata<double>
            {
                Name = nameof(CoefMinThreshold),
                DisplayNameSource = new ConstantString("Коэффициент для расчета нижнего порога количества точек с движением, необходимых для обнаружения движения"),
                FormatString = "{0}",
                MinimumValue = 0.0,
                MaximumValue = 1.0,
                DefaultValue = MotionDetectionAlgParameters.Defaults.CoefMinThreshold,
                Step = 0.001,
            };
            CoefMaxThreshold = new IntervalSettingMetadata<double>
            {
                Name = nameof(CoefMaxThreshold),
                DisplayNameSource = new ConstantString("Коэффициент для расчета верхнего порога количества точек с движением, необходимых для обнаружения движения"),
                FormatString = "{0}",
                MinimumValue = 0.0,
                MaximumValue = 1.0,
                DefaultValue = MotionDetectionAlgParameters.Defaults.CoefMaxThreshold,
                Step = 0.001,
            };
        }

        /// <summary>
        /// Created once in the static constructor and shared by every settings instance, so every
        /// instance starts from the same defaults and bounds.
        /// </summary>
        public static IntervalSettingMetadata<int> KM { get; }

        public static IntervalSettingMetadata<double> AMotion { get; }

        public static IntervalSettingMetadata<double> InertiaCoefficient { get; }

        public static IntervalSettingMetadata<int> InertiaFramesCount { get; }

        public static IntervalSettingMetadata<double> AM { get; }

        public static IntervalSettingMetadata<int> SpecialPointThresholdAddition { get; }

        public static IntervalSettingMetadata<double> CoefMinThreshold { get; }

        public static IntervalSettingMetadata<double> CoefMaxThreshold { get; }
    }
}

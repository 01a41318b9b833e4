/*
 * Exposes the decision algorithm's parameters as editable settings and converts them to and from a
 * DecisionAlgParameters object. The constructor builds a private Metadata object from the given
 * defaults and the Minimum and Maximum limits, wraps each metadata entry in a typed setting, and
 * registers those settings with the base class. It then attaches a localized tooltip to most of
 * them. GetSnapshot reads the current setting values into a new parameters object, and Fetch
 * writes a parameters object back into the same settings. All localized text is looked up through
 * one static scope, which the static constructor creates before any instance exists.
 */
namespace Recar2.Algorithms.UI
{
    using System;

    using Dalledor;
    using Dalledor.Localization;
    using Dalledor.Setup.Settings;
    using Recar2.Algorithms.Settings;

    /// <summary>
    /// Decision algorithm settings.
    /// </summary>
    public sealed class DecisionAlgSettings : AlgorithmSettingsBase<DecisionAlgParameters>
    {
        #region Static constructor

        /// <summary>
        /// Runs once per application domain, before the first instance is built or any static
        /// member is used, so LocalizationScope is already set when the constructor and Metadata
        /// combine it with resource keys.
        /// </summary>
        static DecisionAlgSettings()
        {
            // The scope prefix comes from the runtime type name, giving
            // "Recar2.Decisions.DecisionAlgSettings", so renaming the class changes every key
            // looked up below unless the resources are renamed to match.
            LocalizationScope = new LocalizationScope(string.Format("Recar2.Decisions.{0}", typeof(DecisionAlgSettings).Name));

            // Loads locale resources from the assembly that holds this class before any instance
            // asks Locale.Current for strings, so the tooltip and format lookups below can find
            // this assembly's entries.
            Locales.LoadFromAssembly(typeof(DecisionAlgSettings).Assembly);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="DecisionAlgSettings"/> type with the specified defaults.
        /// </summary>
        /// <param name="defaults">
        /// Decision algorithm parameters.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="defaults"/> is <b>null</b>.
        /// </exception>
        public DecisionAlgSettings(DecisionAlgParameters defaults)
        {
            // The argument is checked here before Metadata reads any of its values; a null
            // defaults object fails at this point with the documented ArgumentNullException.
            Verify.Argument.IsNotNull(defaults, "defaults");

            // Metadata combines the fixed Minimum and Maximum limits, the step sizes and the
            // localized names with the caller's default values, and it is used only while the
            // settings below are being created.
            Metadata metadata = new Metadata(defaults);

            // Each element is an assignment expression, so the array and the matching get-only
            // property hold the same setting instance, and a later change through the property is
            // the change the base class sees. The order of the array differs from the order used
            // by GetSnapshot and Fetch. Only the array order is what the base class receives.
            this.Settings = new IGeneralSetting[]
            {
                this.DecisionTimeout = new TimeSpanSetting(metadata.DecisionTimeout),
                this.MinDecisionFrames = new IntegerSetting(metadata.MinDecisionFrames),
                this.MaxDecisionFrames = new IntegerSetting(metadata.MaxDecisionFrames),
                this.MaxAllowedUnrecognizedChars = new IntegerSetting(metadata.MaxAllowedUnrecognizedChars),
                this.SelectBestPlateForStencilStep = new BooleanSetting(metadata.SelectBestPlateForStencilStep),
                this.MaxProbDifference = new DoubleSetting(metadata.MaxProbDifference),
                this.MinDecisionThreshold = new DoubleSetting(metadata.MinDecisionThreshold),
                this.MotionTimeout = new TimeSpanSetting(metadata.MotionTimeout),
                this.MakeUnrecogDecisionByMotion = new BooleanSetting(metadata.MakeUnrecogDecisionByMotion),
                this.MinUnrecogDecisionFrames = new IntegerSetting(metadata.MinUnrecogDecisionFrames),
                this.FrameNumberFromDetectMotion = new IntegerSetting(metadata.FrameNumberFromDetectMotion),
                this.IsImproveBestResult = new BooleanSetting(metadata.IsImproveBestResult),
                this.IsImproveUnrecogSymbols = new BooleanSetting(metadata.IsImproveUnrecogSymbols),
                this.IntersectionThreshold = new DoubleSetting(metadata.IntersectionThreshold),
                this.ValueSymbolCoef = new DoubleSetting(metadata.ValueSymbolCoef)
            };

            // Tooltips are set after the array is built, on the same instances the array holds.
            // Each text is a key read from Locale.Current, so it is fixed in the language that is
            // current when the instance is created. DecisionTimeout gets no tooltip here.
            this.MaxProbDifference.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMaxProbDifference");
            this.MinDecisionThreshold.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMinDecisionThreshold");
            this.MinDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMinDecisionFrames");
            this.MaxDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMaxDecisionFrames");
            this.MaxAllowedUnrecognizedChars.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMaxAllowedUnrecognizedChars");
            this.MotionTimeout.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMotionTimeout");
            this.MakeUnrecogDecisionByMotion.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMakeUnrecogDecisionByMotion");
            this.FrameNumberFromDetectMotion.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipFrameNumberFromDetectMotion");
            this.MinUnrecogDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMinUnrecogDecisionFrames");
            this.SelectBestPlateForStencilStep.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipSelectBestPlateForStencilStep");
            this.IsImproveBestResult.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipIsImproveBestResult");
            this.IsImproveUnrecogSymbols.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipIsImproveUnrecogSymbols");
            this.IntersectionThreshold.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipIntersectionThreshold");
            this.ValueSymbolCoef.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipValueSymbolCoef");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static and get-only, so only the static constructor can assign it. Every key used in
        /// this class is built from this scope.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; }

        /// <summary>
        /// Gets timeout before giving decisions.
        /// </summary>
        public IIntervalSetting<TimeSpan> DecisionTimeout { get; }

        /// <summary>
        /// Получает максимальную разницу между вероятностями корректного определения букв на номере.
        /// </summary>
        public IIntervalSetting<double> MaxProbDifference { get; }

        /// <summary>
        /// Получает минимально возможную оценку распознанного результата при принятии решения.
        /// </summary>
        public IIntervalSetting<double> MinDecisionThreshold { get; }

        /// <summary>
        /// Получает минимальное число кадров, содержащих информацию о номере, которое необходимо учесть при принятии решения.
        /// </summary>
        public IIntervalSetting<int> MinDecisionFrames { get; }

        /// <summary>
        /// Получает минимальное число кадров, содержащих информацию о номере, которое необходимо учесть при принятии решения о нераспознанном номере.
        /// </summary>
        public IIntervalSetting<int> MinUnrecogDecisionFrames { get; }

        /// <summary>
        /// Получает максимальное число кадров, содержащих информацию о номере, которое необходимо учесть при принятии решения.
        /// </summary>
        public IIntervalSetting<int> MaxDecisionFrames { get; }

        /// <summary>
        /// Максимальное количество допустимых нераспознанных символов в окончательном решении.
        /// </summary>
        public IIntervalSetting<int> MaxAllowedUnrecognizedChars { get; }

        /// <summary>
        /// Выбирать лучший результат распознавания для трафарета.
        /// </summary>
        public IRestrictedSetting<bool> SelectBestPlateForStencilStep { get; }

        /// <summary>
        /// Таймаут с момента остановки ТС после которого происходит обработка результатов распознавания.
        /// </summary>
        public IIntervalSetting<TimeSpan> MotionTimeout { get; }

        /// <summary>
        /// Нужно ли подменять результат наличием+
        /// </summary>
        public IRestrictedSetting<bool> MakeUnrecogDecisionByMotion { get; }

        /// <summary>
        /// Время остановки, от начала которой считаются кадры.
        /// </summary>
        public IIntervalSetting<int> FrameNumberFromDetectMotion { get; }

        /// <summary>
        /// Устанавливает, нужно ли запускать улучшение хорошего резульата.
        /// </summary>
        public IRestrictedSetting<bool> IsImproveBestResult { get; }

        /// <summary>
        /// Устанавливает, нужно ли запускать улучшение нераспознанных символов.
        /// </summary>
        public IRestrictedSetting<bool> IsImproveUnrecogSymbols { get; }

        /// <summary>
        /// Устанавливает порог величины пересечения результата для попадания в группу улучшения.
        /// </summary>
        public IIntervalSetting<double> IntersectionThreshold { get; }

        /// <summary>
        /// Устанавливает коэффициент важности номера для вычисления оценки результата улучшения.
        /// </summary>
        public IIntervalSetting<double> ValueSymbolCoef { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets snapshot parameters.
        /// </summary>
        /// <returns>
        /// Snapshot parameters.
        /// </returns>
        public override DecisionAlgParameters GetSnapshot() => new DecisionAlgParameters(
                this.DecisionTimeout.Value,
                this.MaxProbDifference.Value,
                this.MinDecisionThreshold.Value,
                this.MinDecisionFrames.Value,
                this.MinUnrecogDecisionFrames.Value,
                this.MaxDecisionFrames.Value,
                this.MaxAllowedUnrecognizedChars.Value,
                this.SelectBestPlateForStencilStep.Value,
                this.MotionTimeout.Value,
                this.MakeUnrecogDecisionByMotion.Value,
                this.FrameNumberFromDetectMotion.Value,
                this.IsImproveBestResult.Value,
                this.IsImproveUnrecogSymbols.Value,
                this.IntersectionThreshold.Value,
                this.ValueSymbolCoef.Value);

        /// <summary>
        /// Gets fetched parameters.
        /// </summary>
        /// <param name="parameters">
        /// Fetched parameters.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="parameters"/> is <b>null</b>.
        /// </exception>
        public override void Fetch(DecisionAlgParameters parameters)
        {
            // The null check comes first, so a null argument throws before any setting is changed,
            // and the settings are never left partly updated by a null call.
            Verify.Argument.IsNotNull(parameters, "parameters");

            // Copies each field into the matching setting, one by one; Fetch(GetSnapshot()) writes
            // every current value back into the same setting. What a setting does with a value
            // outside its Minimum and Maximum limits is decided by the setting type, not here.
            this.DecisionTimeout.Value = parameters.DecisionTimeout;
            this.MotionTimeout.Value = parameters.MotionTimeout;
            this.MaxProbDifference.Value = parameters.MaxProbDifference;
            this.MinDecisionThreshold.Value = parameters.MinDecisionThreshold;
            this.MinDecisionFrames.Value = parameters.MinDecisionFrames;
            this.MaxDecisionFrames.Value = parameters.MaxDecisionFrames;
            this.MaxAllowedUnrecognizedChars.Value = parameters.MaxAllowedUnrecognizedChars;
            this.SelectBestPlateForStencilStep.Value = parameters.SelectBestPlateForStencilStep;
            this.MakeUnrecogDecisionByMotion.Value = parameters.MakeUnrecogDecisionByMotion;
            this.MinUnrecogDecisionFrames.Value = parameters.MinUnrecogDecisionFrames;
            this.FrameNumberFromDetectMotion.Value = parameters.FrameNumberFromDetectMotion;
            this.IsImproveBestResult.Value = parameters.IsImproveBestResult;
            this.IsImproveUnrecogSymbols.Value = parameters.IsImproveUnrecogSymbols;
            this.IntersectionThreshold.Value = parameters.IntersectionThreshold;
            this.ValueSymbolCoef.Value = parameters.ValueSymbolCoef;
        }

        #endregion

        #region Non-public methods

        /// <summary>
        /// Maps a video channel mode to one of the three preset parameter objects on
        /// DecisionAlgParameters. For example, UndistortTablet returns DefaultsTablet, and the
        /// result could then be passed to the constructor or to Fetch.
        /// </summary>
        private static DecisionAlgParameters GetDefaultsPreset(VideoChannelMode mode)
        {
            switch (mode)
            {
                case VideoChannelMode.PcCamera:
                    return DecisionAlgParameters.Defaults;

                case VideoChannelMode.UndistortPcCamera:
                    return DecisionAlgParameters.DefaultsFast;

                case VideoChannelMode.UndistortTablet:
                    return DecisionAlgParameters.DefaultsTablet;

                // Any mode without a case, including an integer cast to VideoChannelMode that
                // names no member, throws an ArgumentException that carries the mode's text and
                // the parameter name.
                default:
                    throw new ArgumentException(string.Format("Unknown video channel mode: {0}.", mode), nameof(mode));
            }
        }

        #endregion

        #region Nested classes and structures

        /// <summary>
        /// Lower limits fed into the interval metadata below; each constant is used only as a
        /// MinimumValue in Metadata.
        /// </summary>
        private static class Minimum
        {
            #region Public static fields

            /// <summary>
            /// TimeSpan cannot be a compile-time constant, so the two time limits are static
            /// readonly fields, while the numeric limits are const.
            /// </summary>
            public static readonly TimeSpan DecisionTimeout = TimeSpan.FromMilliseconds(1);

            public const double MinDecisionThreshold = 0.0d;

            public const int MinDecisionFrames = 1;

            /// <summary>
            /// The lower limit for MaxDecisionFrames is 1, the same as MinDecisionFrames, but its
            /// upper limit is 999 rather than 99.
            /// </summary>
            public const int MaxDecisionFrames = 1;

            /// <summary>
            /// Zero is allowed, so the setting can be lowered to admit no unrecognized characters
            /// at all.
            /// </summary>
            public const int MaxAllowedUnrecognizedChars = 0;

            public const int MinUnrecogDecisionFrames = 1;

            public const double MaxProbDifference = 0.0;

            /// <summary>
            /// A zero lower limit lets MotionTimeout go down to no delay, unlike DecisionTimeout,
            /// whose lower limit is one millisecond.
            /// </summary>
            public static readonly TimeSpan MotionTimeout = TimeSpan.Zero;

            /// <summary>
            /// This constant and its Maximum counterpart end in "Movement" while the property and
            /// metadata are named FrameNumberFromDetectMotion, so a search by the property name
            /// will not find these limits.
            /// </summary>
            public const int FrameNumberFromDetectMovement = 0;

            public const double IntersectionThreshold = 0.0;

            public const double ValueSymbolCoef = 0.0;

            #endregion
        }

        /// <summary>
        /// Upper limits paired with the Minimum class; each constant is used only as a MaximumValue
        /// in Metadata.
        /// </summary>
        private static class Maximum
        {
            #region Public static fields

            /// <summary>
            /// Ten thousand milliseconds, so DecisionTimeout can be set from 1 ms up to 10 s.
            /// </summary>
            public static readonly TimeSpan DecisionTimeout = TimeSpan.FromMilliseconds(10000);

            /// <summary>
            /// The double settings here, MinDecisionThreshold, MaxProbDifference,
            /// IntersectionThreshold and ValueSymbolCoef, all have limits of 0.0 and 1.0 and a step
            /// of 0.1 in Metadata.
            /// </summary>
            public const double MinDecisionThreshold = 1.0d;

            public const int MinDecisionFrames = 99;

            public const int MaxDecisionFrames = 999;

            public const int MaxAllowedUnrecognizedChars = 10;

            /// <summary>
            /// MinUnrecogDecisionFrames can reach 300, which is three times the upper limit of 99
            /// on MinDecisionFrames.
            /// </summary>
            public const int MinUnrecogDecisionFrames = 300;

            public const int FrameNumberFromDetectMovement = 300;

            public const double MaxProbDifference = 1.0;

            /// <summary>
            /// 600 seconds is ten minutes; with the 1-second step in Metadata, MotionTimeout ranges
            /// from zero to ten minutes.
            /// </summary>
            public static readonly TimeSpan MotionTimeout = TimeSpan.FromSeconds(600);

            public const double IntersectionThreshold = 1.0;

            public const double ValueSymbolCoef = 1.0;

            #endregion
        }

        /// <summary>
        /// Holds one metadata object per setting. The bounds come from Minimum and Maximum, and
        /// only DefaultValue comes from the defaults argument, so changing a preset never widens or
        /// narrows a range.
        /// </summary>
        private class Metadata
        {
            #region Constructor

            /// <summary>
            /// Checks defaults itself as well, so it also throws on null if it is ever built
            /// somewhere other than the outer constructor.
            /// </summary>
            public Metadata(DecisionAlgParameters defaults)
            {
                Verify.Argument.IsNotNull(defaults, "defaults");

                // The display name is passed as a LocalizedString object. The format string,
                // however, is looked up once here from Locale.Current, so it keeps the language
                // that was current when the instance was built. SafeMode is set only on the two
                // TimeSpan settings.
                this.DecisionTimeout = new IntervalSettingMetadata<TimeSpan>
                {
                    Name = "DecisionTimeout",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "DecisionTimeout"),
                    FormatString = Locale.Current.GetString(LocalizationScope + "DecisionTimeoutStringFormat"),
                    MinimumValue = Minimum.DecisionTimeout,
                    MaximumValue = Maximum.DecisionTimeout,
                    DefaultValue = defaults.DecisionTimeout,
                    Step = TimeSpan.FromMilliseconds(100),
                    SafeMode = true
                };

                // Integer frame counts use the plain "{0}" format with a step of 1, so for example
                // MinDecisionFrames runs 1, 2 and so on up to 99.
                this.MinDecisionFrames = new IntervalSettingMetadata<int>
                {
                    Name = "MinDecisionFrames",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MinDecisionFrames"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MinDecisionFrames,
                    MaximumValue = Maximum.MinDecisionFrames,
                    DefaultValue = defaults.MinDecisionFrames,
                    Step = 1
                };

                this.MaxDecisionFrames = new IntervalSettingMetadata<int>
                {
                    Name = "MaxDecisionFrames",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MaxDecisionFrames"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MaxDecisionFrames,
                    MaximumValue = Maximum.MaxDecisionFrames,
                    DefaultValue = defaults.MaxDecisionFrames,
                    Step = 1
                };

                // The Name and the display-name key here are "MaxAllowedUnrecog", not the property
                // name, so anything that finds this setting by Name must use that shorter string.
                this.MaxAllowedUnrecognizedChars = new IntervalSettingMetadata<int>
                {
                    Name = "MaxAllowedUnrecog",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MaxAllowedUnrecog"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MaxAllowedUnrecognizedChars,
                    MaximumValue = Maximum.MaxAllowedUnrecognizedChars,
                    DefaultValue = defaults.MaxAllowedUnrecognizedChars,
                    Step = 1
                };

                // Boolean settings use SettingMetadata with no minimum, maximum or step, only a
                // name, a format and a default, and the constructor wraps them in BooleanSetting.
                this.SelectBestPlateForStencilStep = new SettingMetadata<bool>
                {
                    Name = "SelectBestPlateForStencilStep",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "SelectBestPlateForStencilStep"),
                    FormatString = "{0}",
                    DefaultValue = defaults.SelectBestPlateForStencilStep
                };

                // A step of 0.1 over the range 0.0 to 1.0 gives eleven evenly spaced values,
                // assuming stepping starts at the minimum.
                this.MaxProbDifference = new IntervalSettingMetadata<double>
                {
                    Name = "MaxProbDifference",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MaxProbDifference"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MaxProbDifference,
                    MaximumValue = Maximum.MaxProbDifference,
                    DefaultValue = defaults.MaxProbDifference,
                    Step = 0.1
                };

                this.MinDecisionThreshold = new IntervalSettingMetadata<double>
                {
                    Name = "MinDecisionThreshold",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MinDecisionThreshold"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MinDecisionThreshold,
                    MaximumValue = Maximum.MinDecisionThreshold,
                    DefaultValue = defaults.MinDecisionThreshold,
                    Step = 0.1
                };

                // Its display format is a localized resource, like DecisionTimeout, rather than
                // the plain "{0}" used by the numeric settings.
                this.MotionTimeout = new IntervalSettingMetadata<TimeSpan>
                {
                    Name = "MotionTimeout",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MotionTimeout"),
                    FormatString = Locale.Current.GetString(LocalizationScope + "MotionTimeoutStringFormat"),
                    MinimumValue = Minimum.MotionTimeout,
                    MaximumValue = Maximum.MotionTimeout,
                    DefaultValue = defaults.MotionTimeout,
                    Step = TimeSpan.FromSeconds(1),
                    SafeMode = true
                };

                // The Name and the resource key are "MakeUnrecogDecision" rather than the property
                // name MakeUnrecogDecisionByMotion.
                this.MakeUnrecogDecisionByMotion = new SettingMetadata<bool>
                {
                    Name = "MakeUnrecogDecision",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MakeUnrecogDecision"),
                    FormatString = "{0}",
                    DefaultValue = defaults.MakeUnrecogDecisionByMotion
                };

                this.MinUnrecogDecisionFrames = new IntervalSettingMetadata<int>
                {
                    Name = "MinUnrecogDecisionFrames",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "MinUnrecogDecisionFrames"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MinUnrecogDecisionFrames,
                    MaximumValue = Maximum.MinUnrecogDecisionFrames,
                    DefaultValue = defaults.MinUnrecogDecisionFrames,
                    Step = 1
                };

                // Its limits come from the constants spelled "FrameNumberFromDetectMovement",
                // giving a range of 0 to 300 with a step of 1.
                this.FrameNumberFromDetectMotion = new IntervalSettingMetadata<int>
                {
                    Name = "FrameNumberFromDetectMotion",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "FrameNumberFromDetectMotion"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.FrameNumberFromDetectMovement,
                    MaximumValue = Maximum.FrameNumberFromDetectMovement,
                    DefaultValue = defaults.FrameNumberFromDetectMotion,
                    Step = 1
                };

                this.IsImproveBestResult = new SettingMetadata<bool>
                {
                    Name = "IsImproveBestResult",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "IsImproveBestResult"),
                    FormatString = "{0}",
                    DefaultValue = defaults.IsImproveBestResult
                };

                this.IsImproveUnrecogSymbols = new SettingMetadata<bool>
                {
                    Name = "IsImproveUnrecogSymbols",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "IsImproveUnrecogSymbols"),
                    FormatString = "{0}",
                    DefaultValue = defaults.IsImproveUnrecogSymbols
                };

                this.IntersectionThreshold = new IntervalSettingMetadata<double>
                {
                    Name = "IntersectionThreshold",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "IntersectionThreshold"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.IntersectionThreshold,
                    MaximumValue = Maximum.IntersectionThreshold,
                    DefaultValue = defaults.IntersectionThreshold,
                    Step = 0.1
                };

                // ValueSymbolCoef shares the 0.0 to 1.0 range and 0.1 step of the other double
                // settings, and its default comes from the defaults argument like the rest.
                this.ValueSymbolCoef = new IntervalSettingMetadata<double>
                {
                    Name = "ValueSymbolCoef",
                    DisplayNameSource = new LocalizedString(LocalizationScope + "ValueSymbolCoef"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.ValueSymbolCoef,
                    MaximumValue = Maximum.ValueSymbolCoef,
                    DefaultValue = defaults.ValueSymbolCoef,
                    Step = 0.1
                };
            }

            #endregion

            #region Public properties

            /// <summary>
            /// All of these properties are get-only and are set once in the Metadata constructor.
            /// The outer constructor reads each one exactly once to create the matching setting.
            /// </summary>
            public IntervalSettingMetadata<TimeSpan> DecisionTimeout { get; }

            public IntervalSettingMetadata<int> MinDecisionFrames { get; }

            public IntervalSettingMetadata<int> MaxDecisionFrames { get; }

            public IntervalSettingMetadata<int> MaxAllowedUnrecognizedChars { get; }

            public SettingMetadata<bool> SelectBestPlateForStencilStep { get; }

            public IntervalSettingMetadata<double> MaxProbDifference { get; }

            public IntervalSettingMetadata<double> MinDecisionThreshold { get; }

            public IntervalSettingMetadata<TimeSpan> MotionTimeout { get; }

            public SettingMetadata<bool> MakeUnrecogDecisionByMotion { get; }

            public IntervalSettingMetadata<int> MinUnrecogDecisionFrames { get; }

            public IntervalSettingMetadata<int> FrameNumberFromDetectMotion { get; }

            public SettingMetadata<bool> IsImproveBestResult { get; }

            public SettingMetadata<bool> IsImproveUnrecogSymbols { get; }

            public IntervalSettingMetadata<double> IntersectionThreshold { get; }

            public IntervalSettingMetadata<double> ValueSymbolCoef { get; }

            #endregion
        }

        #endregion

    }
}

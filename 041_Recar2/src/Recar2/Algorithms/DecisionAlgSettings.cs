/*
 * Defines the editable settings for a DecisionAlg and moves their values between the settings and
 * an algorithm instance. CreateSettings picks a set of defaults by VideoChannelMode, builds one
 * typed setting per tunable value, and gives each a range, step, localized display name and
 * tooltip. It also stores each setting in the matching private-set property. FetchCore copies
 * values from an algorithm into those properties, and ApplyCore copies them back, converting the
 * two TimeSpan timeouts to and from whole milliseconds. The properties stay null until
 * CreateSettings has run, so FetchCore, ApplyCore and the instance CreateAlgorithm all depend on
 * that call having happened first.
 */
namespace Recar2.Algorithms
{
    using System;
    using System.Collections.Generic;
    using Decisions;
    using Dalledor.Localization;
    using Dalledor.Setup.Controls;
    using Dalledor.Setup.Settings;
    using MemoryManagement;

    public sealed class DecisionAlgSettings : AlgorithmSettingsBase<DecisionAlg>
    {
        /// <summary>
        /// Key prefix for every display name, format string and tooltip below. typeof(...).Name
        /// yields the bare class name, so the prefix is "Recar2.Decisions.DecisionAlgSettings" and
        /// each key is that prefix joined with a property name or a literal such as
        /// "TipMaxShiftPlates".
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope(string.Concat("Recar2.Decisions.", typeof(DecisionAlgSettings).Name));

        /// <summary>
        /// Static field initializers run before this body, so LocalizationScope already exists when
        /// the locales load. Creating any instance triggers this constructor first, so the
        /// Locale.Current.GetString calls in CreateSettings run after this assembly's locales are
        /// loaded.
        /// </summary>
        static DecisionAlgSettings()
        {
            Locales.LoadFromAssembly(typeof(DecisionAlgSettings).Assembly);
        }

        /// <summary>
        /// Edited as a TimeSpan but handed to the algorithm as an Int32 count of milliseconds by
        /// ApplyCore. Like every setting property here, it is assigned only inside CreateSettings.
        /// </summary>
        public TimeSpanSetting DecisionTimeout { get; private set; }

        public DoubleSetting MaxProbDifference { get; private set; }

        public DoubleSetting MinDecisionThreshold { get; private set; }

        public IntegerSetting MinDecisionFrames { get; private set; }

        /// <summary>
        /// Default is 14 frames in every mode, within the allowed range of 1 to 300.
        /// </summary>
        public IntegerSetting MinUnrecogDecisionFrames { get; private set; }

        public IntegerSetting MaxDecisionFrames { get; private set; }

        /// <summary>
        /// Stored and localized under the shorter name "MaxAllowedUnrecog", not under the property
        /// name, so anything that looks it up by name must use that key.
        /// </summary>
        public IntegerSetting MaxAllowedUnrecognizedChars { get; private set; }

        /// <summary>
        /// Its default is the literal false in CreateSettings rather than a value from the Default
        /// classes, so the channel mode never changes it.
        /// </summary>
        public BooleanSetting SelectBestPlateForStencilStep { get; private set; }

        public TimeSpanSetting MotionTimeout { get; private set; }

        /// <summary>
        /// Maps to the algorithm's MakeUnrecogDecision property and is stored under the name
        /// "MakeUnrecogDecision". It defaults to false because Default leaves that property
        /// uninitialized.
        /// </summary>
        public BooleanSetting MakeUnrecogDecisionByMotion { get; private set; }

        /// <summary>
        /// Its default and bounds come from the members named FrameNumberFromDetectMovement in
        /// Default, Minimum and Maximum, so renaming one side does not rename the other.
        /// </summary>
        public IntegerSetting FrameNumberFromDetectMotion { get; private set; }

        public BooleanSetting IsImproveBestResult { get; private set; }

        public BooleanSetting IsImproveUnrecogSymbols { get; private set; }

        public DoubleSetting IntersectionThreshold { get; private set; }

        public DoubleSetting ValueSymbolCoef { get; private set; }

        public DoubleSetting MinSimilarityPlates { get; private set; }

        /// <summary>
        /// Integer in the range 0 to 3 with a default of 0, the lower bound.
        /// </summary>
        public IntegerSetting MaxShiftPlates { get; private set; }

        /// <summary>
        /// Creates an algorithm using the specified video channel mode.
        /// </summary>
        public static DecisionAlg CreateAlgorithm(VideoChannelMode mode, FramesDictionary frameDictionary = null, KnownPlatesAlgorithm knownPlatesAlgorithm = null)
        {
            // A new settings object is built for the requested mode. An unknown mode throws
            // ArgumentException from CreateDefaults during setting creation.
            var settings = new DecisionAlgSettings(mode);
            // SetDefaults runs before the algorithm is built, and the instance CreateAlgorithm
            // then copies whatever values the settings hold.
            settings.SetDefaults();

            return settings.CreateAlgorithm(frameDictionary, knownPlatesAlgorithm);
        }

        /// <summary>
        /// Only forwards the mode to the base class. The mode reaches CreateSettings as its
        /// parameter, where it selects the defaults.
        /// </summary>
        public DecisionAlgSettings(VideoChannelMode mode)
            : base(mode)
        {
        }

        /// <summary>
        /// Creates an algorithm using current settings.
        /// </summary>
        public DecisionAlg CreateAlgorithm(FramesDictionary frameDictionary = null, KnownPlatesAlgorithm knownPlatesAlgorithm = null)
        {
            // Both arguments may be null and are passed unchanged to the DecisionAlg constructor.
            var algorithm = new DecisionAlg(frameDictionary, knownPlatesAlgorithm);
            // Calls ApplyCore directly, which writes all seventeen setting values onto the new
            // algorithm. For example, a DecisionTimeout of 00:00:01.5 becomes alg.DecisionTimeout
            // = 1500.
            this.ApplyCore(algorithm);

            return algorithm;
        }

        /// <summary>
        /// Maps a channel mode to its default values. Fast and Tablet return subclasses that
        /// override only a few virtual properties, so callers read everything through the Default
        /// type.
        /// </summary>
        private static Default CreateDefaults(VideoChannelMode mode)
        {
            switch (mode)
            {
                case VideoChannelMode.Default:
                    return new Default();

                case VideoChannelMode.Fast:
                    return new DefaultFast();

                case VideoChannelMode.Tablet:
                    return new DefaultTablet();

                default:
                    // Reached by any enum value outside the three handled cases, such as an
                    // integer cast to VideoChannelMode. The message includes the mode, and the
                    // parameter name is "mode".
                    throw new ArgumentException($"Unknown video channel mode: {mode}.", nameof(mode));
            }
        }

        /// <summary>
        /// Returns the settings in the order of the array below, which differs from the order in
        /// which the properties are declared. Each array element is an assignment expression, so
        /// the same object is both stored in its property and placed in the array.
        /// </summary>
        protected override IEnumerable<IGeneralSetting> CreateSettings(VideoChannelMode mode)
        {
            // Chosen once per call. For VideoChannelMode.Tablet, DecisionTimeout defaults to 500
            // ms, MaxDecisionFrames to 15 and MinDecisionFrames to 2, and every other default
            // comes from Default.
            var defaults = CreateDefaults(mode);

            // Time spans step by 100 ms for DecisionTimeout and by 1 s for MotionTimeout, and both
            // set SafeMode. Integer steps are 1, and most double steps are 0.1, except
            // MinSimilarityPlates, which steps by 0.01 to match its 0.87 default. Both time spans
            // read their format strings from the locale, while every other setting uses "{0}".
            IGeneralSetting[] settings =
            {
                this.DecisionTimeout = new TimeSpanSetting(new IntervalSettingMetadata<TimeSpan>
                {
                    Name = nameof(DecisionTimeout),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(DecisionTimeout)),
                    FormatString = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "DecisionTimeoutStringFormat"),
                    MinimumValue = Minimum.DecisionTimeout,
                    MaximumValue = Maximum.DecisionTimeout,
                    DefaultValue = defaults.DecisionTimeout,
                    Step = TimeSpan.FromMilliseconds(100),
                    SafeMode = true
                }),

                this.MinDecisionFrames = new IntegerSetting(new IntervalSettingMetadata<Int32>
                {
                    Name = nameof(this.MinDecisionFrames),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MinDecisionFrames)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MinDecisionFrames,
                    MaximumValue = Maximum.MinDecisionFrames,
                    DefaultValue = defaults.MinDecisionFrames,
                    Step = 1
                }),

                this.MaxDecisionFrames = new IntegerSetting(new IntervalSettingMetadata<Int32>
                {
                    Name = nameof(this.MaxDecisionFrames),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MaxDecisionFrames)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MaxDecisionFrames,
                    MaximumValue = Maximum.MaxDecisionFrames,
                    DefaultValue = defaults.MaxDecisionFrames,
                    Step = 1
                }),

                this.MaxAllowedUnrecognizedChars = new IntegerSetting(new IntervalSettingMetadata<Int32>
                {
                    Name = "MaxAllowedUnrecog",
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + "MaxAllowedUnrecog"),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MaxAllowedUnrecognizedChars,
                    MaximumValue = Maximum.MaxAllowedUnrecognizedChars,
                    DefaultValue = defaults.MaxAllowedUnrecognizedChars,
                    Step = 1
                }),

                this.SelectBestPlateForStencilStep = new BooleanSetting(new SettingMetadata<Boolean>
                {
                    Name = nameof(this.SelectBestPlateForStencilStep),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(SelectBestPlateForStencilStep)),
                    FormatString = "{0}",
                    DefaultValue = false
                }),

                this.MaxProbDifference = new DoubleSetting(new IntervalSettingMetadata<Double>
                {
                    Name = nameof(this.MaxProbDifference),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MaxProbDifference)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MaxProbDifference,
                    MaximumValue = Maximum.MaxProbDifference,
                    DefaultValue = defaults.MaxProbDifference,
                    Step = 0.1
                }),

                this.MinDecisionThreshold = new DoubleSetting(new IntervalSettingMetadata<Double>
                {
                    Name = nameof(this.MinDecisionThreshold),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MinDecisionThreshold)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MinDecisionThreshold,
                    MaximumValue = Maximum.MinDecisionThreshold,
                    DefaultValue = defaults.MinDecisionThreshold,
                    Step = 0.1
                }),

                this.MotionTimeout = new TimeSpanSetting(new IntervalSettingMetadata<TimeSpan>
                {
                    Name = nameof(MotionTimeout),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MotionTimeout)),
                    FormatString = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "MotionTimeoutStringFormat"),
                    MinimumValue = Minimum.MotionTimeout,
                    MaximumValue = Maximum.MotionTimeout,
                    DefaultValue = defaults.MotionTimeout,
                    Step = TimeSpan.FromSeconds(1),
                    SafeMode = true
                }),

                this.MakeUnrecogDecisionByMotion = new BooleanSetting(new SettingMetadata<Boolean>
                {
                    Name = "MakeUnrecogDecision",
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + "MakeUnrecogDecision"),
                    FormatString = "{0}",
                    DefaultValue = defaults.MakeUnrecogDecisionByMotion
                }),

                this.MinUnrecogDecisionFrames = new IntegerSetting(new IntervalSettingMetadata<Int32>
                {
                    Name = nameof(this.MinUnrecogDecisionFrames),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MinUnrecogDecisionFrames)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MinUnrecogDecisionFrames,
                    MaximumValue = Maximum.MinUnrecogDecisionFrames,
                    DefaultValue = defaults.MinUnrecogDecisionFrames,
                    Step = 1
                }),

                this.FrameNumberFromDetectMotion = new IntegerSetting(new IntervalSettingMetadata<Int32>
                {
                    Name = nameof(this.FrameNumberFromDetectMotion),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(FrameNumberFromDetectMotion)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.FrameNumberFromDetectMovement,
                    MaximumValue = Maximum.FrameNumberFromDetectMovement,
                    DefaultValue = defaults.FrameNumberFromDetectMovement,
                    Step = 1
                }),

                this.IsImproveBestResult = new BooleanSetting(new SettingMetadata<Boolean>
                {
                    Name = nameof(this.IsImproveBestResult),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(IsImproveBestResult)),
                    FormatString = "{0}",
                    DefaultValue = defaults.IsImproveBestResult
                }),

                this.IsImproveUnrecogSymbols = new BooleanSetting(new SettingMetadata<Boolean>
                {
                    Name = nameof(this.IsImproveUnrecogSymbols),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(IsImproveUnrecogSymbols)),
                    FormatString = "{0}",
                    DefaultValue = defaults.IsImproveUnrecogSymbols
                }),

                this.IntersectionThreshold = new DoubleSetting(new IntervalSettingMetadata<Double>
                {
                    Name = nameof(this.IntersectionThreshold),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(IntersectionThreshold)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.IntersectionThreshold,
                    MaximumValue = Maximum.IntersectionThreshold,
                    DefaultValue = defaults.IntersectionThreshold,
                    Step = 0.1
                }),

                this.ValueSymbolCoef = new DoubleSetting(new IntervalSettingMetadata<Double>
                {
                    Name = nameof(this.ValueSymbolCoef),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(ValueSymbolCoef)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.ValueSymbolCoef,
                    MaximumValue = Maximum.ValueSymbolCoef,
                    DefaultValue = defaults.ValueSymbolCoef,
                    Step = 0.1
                }),

                this.MinSimilarityPlates = new DoubleSetting(new IntervalSettingMetadata<Double>
                {
                    Name = nameof(this.MinSimilarityPlates),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MinSimilarityPlates)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MinSimilarityPlates,
                    MaximumValue = Maximum.MinSimilarityPlates,
                    DefaultValue = defaults.MinSimilarityPlates,
                    Step = 0.01
                }),

                this.MaxShiftPlates = new IntegerSetting(new IntervalSettingMetadata<Int32>
                {
                    Name = nameof(this.MaxShiftPlates),
                    DisplayNameSource = new LocalizedString(DecisionAlgSettings.LocalizationScope + nameof(MaxShiftPlates)),
                    FormatString = "{0}",
                    MinimumValue = Minimum.MaxShiftPlates,
                    MaximumValue = Maximum.MaxShiftPlates,
                    DefaultValue = defaults.MaxShiftPlates,
                    Step = 1
                })
            };

            // DecisionTimeout gets a millisecond-based track bar control that matches its 100 ms
            // step. It is the only setting here that gets no tooltip.
            this.DecisionTimeout.SettingControlOptions = TimeSpanInMsTrackBarAndUpDownSettingControl.CreateSettingControlOptions();
            // The double and boolean settings keep the control options they were created with and
            // only receive a tooltip. Each tooltip key is "Tip" followed by the property name.
            this.MaxProbDifference.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMaxProbDifference");
            this.MinDecisionThreshold.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMinDecisionThreshold");
            // For the integer settings with a custom control, the options object is replaced first
            // and the tooltip set afterwards. Setting the tooltip before replacing the options
            // would attach it to the discarded object.
            this.MinDecisionFrames.SettingControlOptions = TrackBarAndUpDownSettingControl<int>.CreateSettingControlOptions();
            this.MinDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMinDecisionFrames");
            this.MaxDecisionFrames.SettingControlOptions = TrackBarAndUpDownSettingControl<int>.CreateSettingControlOptions();
            this.MaxDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMaxDecisionFrames");
            this.MaxAllowedUnrecognizedChars.SettingControlOptions = TrackBarAndUpDownSettingControl<int>.CreateSettingControlOptions();
            this.MaxAllowedUnrecognizedChars.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMaxAllowedUnrecognizedChars");
            // MotionTimeout uses a seconds-based control, which matches its 1 s step and its 600 s
            // maximum.
            this.MotionTimeout.SettingControlOptions = TimeSpanInSecTrackBarAndUpDownSettingControl.CreateSettingControlOptions();
            this.MotionTimeout.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMotionTimeout");
            this.MakeUnrecogDecisionByMotion.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMakeUnrecogDecisionByMotion");
            // FrameNumberFromDetectMotion's tooltip key uses the property name even though its
            // bounds come from the members named FrameNumberFromDetectMovement.
            this.FrameNumberFromDetectMotion.SettingControlOptions = TrackBarAndUpDownSettingControl<int>.CreateSettingControlOptions();
            this.FrameNumberFromDetectMotion.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipFrameNumberFromDetectMotion");
            this.MinUnrecogDecisionFrames.SettingControlOptions = TrackBarAndUpDownSettingControl<int>.CreateSettingControlOptions();
            this.MinUnrecogDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMinUnrecogDecisionFrames");
            this.SelectBestPlateForStencilStep.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipSelectBestPlateForStencilStep");
            this.IsImproveBestResult.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipIsImproveBestResult");
            this.IsImproveUnrecogSymbols.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipIsImproveUnrecogSymbols");
            this.IntersectionThreshold.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipIntersectionThreshold");
            this.ValueSymbolCoef.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipValueSymbolCoef");
            this.MinSimilarityPlates.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMinSimilarityPlates");
            // MaxShiftPlates keeps its original control options, unlike the other integer
            // settings, and only gets a tooltip.
            this.MaxShiftPlates.SettingControlOptions.ToolTip = Locale.Current.GetString(DecisionAlgSettings.LocalizationScope + "TipMaxShiftPlates");

            return settings;
        }

        /// <summary>
        /// Copies the algorithm's current values into the settings, the reverse of ApplyCore. The
        /// two timeouts are Int32 milliseconds on the algorithm, so 1500 becomes a TimeSpan of 1.5
        /// seconds.
        /// </summary>
        protected override void FetchCore(DecisionAlg alg)
        {
            this.DecisionTimeout.Value = TimeSpan.FromMilliseconds(alg.DecisionTimeout);
            this.MotionTimeout.Value = TimeSpan.FromMilliseconds(alg.MotionTimeout);
            this.MaxProbDifference.Value = alg.MaxProbDifference;
            this.MinDecisionThreshold.Value = alg.MinDecisionThreshold;
            this.MinDecisionFrames.Value = alg.MinDecisionFrames;
            this.MaxDecisionFrames.Value = alg.MaxDecisionFrames;
            this.MaxAllowedUnrecognizedChars.Value = alg.MaxAllowedUnrecognizedChars;
            this.SelectBestPlateForStencilStep.Value = alg.SelectBestPlateForStencilStep;
            // The algorithm's MakeUnrecogDecision feeds the setting named
            // MakeUnrecogDecisionByMotion, the same pairing used in ApplyCore.
            this.MakeUnrecogDecisionByMotion.Value = alg.MakeUnrecogDecision;
            this.MinUnrecogDecisionFrames.Value = alg.MinUnrecogDecisionFrames;
            this.FrameNumberFromDetectMotion.Value = alg.FrameNumberFromDetectMotion;
            this.IsImproveBestResult.Value = alg.IsImproveBestResult;
            this.IsImproveUnrecogSymbols.Value = alg.IsImproveUnrecogSymbols;
            this.IntersectionThreshold.Value = alg.IntersectionThreshold;
            this.ValueSymbolCoef.Value = alg.ValueSymbolCoef;
            this.MinSimilarityPlates.Value = alg.MinSimilarityPlates;
            this.MaxShiftPlates.Value = alg.MaxShiftPlates;
        }

        /// <summary>
        /// Writes every setting value onto the algorithm. The mappings match FetchCore one to one,
        /// so a Fetch followed by an Apply leaves whole-millisecond timeouts unchanged.
        /// </summary>
        protected override void ApplyCore(DecisionAlg alg)
        {
            // The (Int32) cast truncates any fractional milliseconds, so 1500.7 ms becomes 1500.
            // The largest allowed value, 10000 ms, fits easily in an Int32.
            alg.DecisionTimeout = (Int32)this.DecisionTimeout.Value.TotalMilliseconds;
            // The maximum MotionTimeout of 600 s becomes 600000 ms, well inside the Int32 range.
            alg.MotionTimeout = (Int32)this.MotionTimeout.Value.TotalMilliseconds;
            alg.MaxProbDifference = this.MaxProbDifference.Value;
            alg.MinDecisionThreshold = this.MinDecisionThreshold.Value;
            alg.MinDecisionFrames = this.MinDecisionFrames.Value;
            alg.MaxDecisionFrames = this.MaxDecisionFrames.Value;
            alg.MaxAllowedUnrecognizedChars = this.MaxAllowedUnrecognizedChars.Value;
            alg.SelectBestPlateForStencilStep = this.SelectBestPlateForStencilStep.Value;
            alg.MakeUnrecogDecision = this.MakeUnrecogDecisionByMotion.Value;
            alg.FrameNumberFromDetectMotion = this.FrameNumberFromDetectMotion.Value;
            alg.MinUnrecogDecisionFrames = this.MinUnrecogDecisionFrames.Value;
            alg.IsImproveBestResult = this.IsImproveBestResult.Value;
            alg.IsImproveUnrecogSymbols = this.IsImproveUnrecogSymbols.Value;
            alg.IntersectionThreshold = this.IntersectionThreshold.Value;
            alg.ValueSymbolCoef = this.ValueSymbolCoef.Value;
            alg.MinSimilarityPlates = this.MinSimilarityPlates.Value;
            alg.MaxShiftPlates = this.MaxShiftPlates.Value;
        }

        /// <summary>
        /// Defaults for VideoChannelMode.Default. Only the virtual properties can change per mode.
        /// Subclasses override DecisionTimeout, MinDecisionFrames and MaxDecisionFrames, while
        /// MotionTimeout is virtual but overridden by neither subclass.
        /// </summary>
        private class Default
        {
            /// <summary>
            /// Ten seconds, inside the MotionTimeout range of zero to 600 seconds.
            /// </summary>
            public virtual TimeSpan MotionTimeout { get; } = TimeSpan.FromSeconds(10);

            public double MinDecisionThreshold { get; } = 0.6;

            public virtual Int32 MinDecisionFrames { get; } = 3;

            public virtual Int32 MaxDecisionFrames { get; } = 30;

            public Int32 MinUnrecogDecisionFrames { get; } = 14;

            /// <summary>
            /// 1500 ms here, against 500 ms in both subclasses. All three fall inside the 1 ms to
            /// 10000 ms bounds.
            /// </summary>
            public virtual TimeSpan DecisionTimeout { get; } = TimeSpan.FromMilliseconds(1500);

            public Int32 MaxAllowedUnrecognizedChars { get; } = 2;

            public Double MaxProbDifference { get; } = 0.1;

            /// <summary>
            /// Has no initializer, so it defaults to false in every mode.
            /// </summary>
            public Boolean MakeUnrecogDecisionByMotion { get; }
            
            /// <summary>
            /// Read by CreateSettings as the default for the FrameNumberFromDetectMotion setting.
            /// </summary>
            public Int32 FrameNumberFromDetectMovement { get; } = 10;

            public Boolean IsImproveBestResult { get; } = true;

            public Boolean IsImproveUnrecogSymbols { get; } = true;

            public Double IntersectionThreshold { get; } = 0.7;

            public Double ValueSymbolCoef { get; } = 0.5;

            public Double MinSimilarityPlates { get; } = 0.87;

            /// <summary>
            /// Has no initializer, so it defaults to 0, the smallest value Minimum allows.
            /// </summary>
            public Int32 MaxShiftPlates { get; }
        }

        /// <summary>
        /// Fast mode differs from Default only in a 500 ms DecisionTimeout and a minimum of 2
        /// frames. All other values are inherited.
        /// </summary>
        private class DefaultFast : Default
        {
            /// <summary>
            /// An override of a get-only auto-property has its own backing field, so reads through
            /// a Default reference return 500 ms, not the base class's 1500 ms.
            /// </summary>
            public override TimeSpan DecisionTimeout { get; } = TimeSpan.FromMilliseconds(500);

            public override Int32 MinDecisionFrames { get; } = 2;
        }

        /// <summary>
        /// Tablet mode uses the same shorter timeout and frame minimum as Fast and also lowers
        /// MaxDecisionFrames from 30 to 15.
        /// </summary>
        private class DefaultTablet : Default
        {
            public override TimeSpan DecisionTimeout { get; } = TimeSpan.FromMilliseconds(500);

            public override Int32 MaxDecisionFrames { get; } = 15;

            public override Int32 MinDecisionFrames { get; } = 2;
        }

        /// <summary>
        /// Lower bounds passed as MinimumValue to the interval settings. The boolean settings have
        /// no bounds, so they have no entries here. Each bound applies only to its own setting.
        /// </summary>
        private static class Minimum
        {
            /// <summary>
            /// DecisionTimeout cannot go below 1 ms, while MotionTimeout may be zero.
            /// </summary>
            public static readonly TimeSpan DecisionTimeout = TimeSpan.FromMilliseconds(1);
            public static readonly TimeSpan MotionTimeout = TimeSpan.Zero;
            public const Int32 MinDecisionFrames = 1;
            /// <summary>
            /// MaxDecisionFrames has a floor of 2, one above the floor of 1 for MinDecisionFrames.
            /// </summary>
            public const Int32 MaxDecisionFrames = 2;
            public const Double MinDecisionThreshold = 0;
            public const Int32 MaxAllowedUnrecognizedChars = 0;
            public const Int32 MinUnrecogDecisionFrames = 1;
            public const Double MaxProbDifference = 0;
            /// <summary>
            /// Named FrameNumberFromDetectMovement and used for the setting
            /// FrameNumberFromDetectMotion.
            /// </summary>
            public const Int32 FrameNumberFromDetectMovement = 0;
            public const Double IntersectionThreshold = 0;
            public const Double ValueSymbolCoef = 0;
            public const Double MinSimilarityPlates = 0;
            public const Int32 MaxShiftPlates = 0;
        }

        /// <summary>
        /// Upper bounds passed as MaximumValue. Every double setting here is capped at 1, which
        /// with a minimum of 0 limits it to the range 0 to 1.
        /// </summary>
        private static class Maximum
        {
            /// <summary>
            /// 10000 ms, so DecisionTimeout can be set anywhere from 1 ms to 10 seconds in 100 ms
            /// steps.
            /// </summary>
            public static readonly TimeSpan DecisionTimeout = TimeSpan.FromMilliseconds(10000);
            public static readonly TimeSpan MotionTimeout = TimeSpan.FromSeconds(600);
            public const Int32 MinDecisionFrames = 99;
            /// <summary>
            /// MaxDecisionFrames may go up to 999, far above the defaults of 30 and 15.
            /// </summary>
            public const Int32 MaxDecisionFrames = 999;
            public const Double MinDecisionThreshold = 1;
            public const Int32 MaxAllowedUnrecognizedChars = 10;
            public const Int32 MinUnrecogDecisionFrames = 300;
            public const Double MaxProbDifference = 1;
            public const Int32 FrameNumberFromDetectMovement = 300;
            public const Double IntersectionThreshold = 1;
            public const Double ValueSymbolCoef = 1;
            public const Double MinSimilarityPlates = 1;
            /// <summary>
            /// Together with a minimum of 0, this limits MaxShiftPlates to the four values 0, 1, 2
            /// and 3.
            /// </summary>
            public const Int32 MaxShiftPlates = 3;
        }
    }
}

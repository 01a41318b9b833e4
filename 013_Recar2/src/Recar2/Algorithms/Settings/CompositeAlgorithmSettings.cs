/*
 * Exposes the composite recognition algorithm's options as a fixed list of setting objects, and
 * converts them to and from a CompositeAlgorithmParameters value. The base class can then reset,
 * save and load that list as a whole. Each setting is built from a static metadata entry that
 * gives its name, its localized display key, a default taken from
 * CompositeAlgorithmParameters.Defaults and, for restricted entries, the allowed values. Several
 * allowed-value lists, and the read-only state of the two classification flags, depend on whether
 * the process is 64-bit. GetSnapshot packs the current values into a parameters object and Fetch
 * writes one back, so the base CopyTo can chain the two to copy between instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.Settings;

/// <summary>Provides access to recognizer settings.</summary>
public sealed class CompositeAlgorithmSettings : AlgorithmSettingsBase<CompositeAlgorithmParameters>
{
    /// <summary>
    /// Prefix for every display-name and description key built in Metadata, so the keys of this
    /// class are grouped under one scope.
    /// </summary>
    private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.CompositeAlgorithmSettings");

    /// <summary>
    /// Runs once, before the first instance is created, so the localized strings referenced by the
    /// metadata are registered before any setting is built.
    /// </summary>
    static CompositeAlgorithmSettings()
    {
        Locales.LoadFromAssembly(typeof(CompositeAlgorithmSettings).Assembly);
    }

    /// <summary>Vehicle detection setting.</summary>
    [NotNull] public IRestrictedSetting<VehicleDetectionType> VehicleDetectionStrategy { get; }

    /// <summary>Vehicle type classification setting.</summary>
    [NotNull] public IRestrictedSetting<bool> IsVehicleTypeClassificationEnabled { get; }

    /// <summary>Special vehicle type classification setting.</summary>
    [NotNull] public IRestrictedSetting<bool> IsSpecialTransportClassificationEnabled { get; }

    /// <summary>Localization strategy setting.</summary>
    [NotNull] public IRestrictedSetting<LocalizationStrategy> LocalizationStrategy { get; }

    /// <summary>The image resizing strategy.</summary>
    [NotNull] public IRestrictedSetting<ImageResizingStrategy> ImageResizingStrategy { get; }

    /// <summary>Allowed unrecognized char count.</summary>
    [NotNull] public IntegerSetting MaxAllowedUnrecognizedChars { get; }

    /// <summary>Whether to use plate's size specified limits during the plate recognition stage.</summary>
    [NotNull] public BooleanSetting UsePlateSizeSpecifiedLimitsInRecognitionStage { get; }

    /// <summary>Recognition method setting.</summary>
    [NotNull] public IRestrictedSetting<RecognitionMethod> RecognitionMethod { get; }

    /// <summary>Whether to invert a plate's colors if <see cref="CompositeAlgorithmSettings.RecognitionMethod"/> is set to <see cref="Algorithms.RecognitionMethod.LPRNet"/>.</summary>
    [NotNull] public BooleanSetting IsInvertingColorsOnLPRNet { get; }

    /// <summary>Warping QUAD type.</summary>
    [NotNull] public IRestrictedSetting<QuadWarpType> QuadWarpType { get; }

    /// <summary>Confidence calc strategy type.</summary>
    [NotNull] public IRestrictedSetting<ConfidenceCalcType> ConfidenceCalcType { get; }

    /// <summary>Initializes a new instance of the <see cref="CompositeAlgorithmSettings"/> class.</summary>
    public CompositeAlgorithmSettings()
    {
        // NOTE создается массив, потому что общий интерфейс Settings только для чтения.
        this.Settings = new ISetting[]
        {
            // Т.к значения settings обращаются к configuration, необходимо, чтобы они инициализировались позже.
            this.VehicleDetectionStrategy = new EnumSetting<VehicleDetectionType>(Metadata.VehicleDetectionStrategy),
            this.IsVehicleTypeClassificationEnabled = new BooleanSetting((SettingMetadata<bool>)Metadata.IsVehicleTypeClassificationEnabled),
            this.IsSpecialTransportClassificationEnabled = new BooleanSetting((SettingMetadata<bool>)Metadata.IsSpecialTransportClassificationEnabled),
            this.LocalizationStrategy = new EnumSetting<LocalizationStrategy>(Metadata.LocalizationStrategy),
            this.ImageResizingStrategy = new EnumSetting<ImageResizingStrategy>(Metadata.ImageResizingStrategy),
            this.MaxAllowedUnrecognizedChars = new IntegerSetting(Metadata.MaxAllowedUnrecognizedChars),
            this.UsePlateSizeSpecifiedLimitsInRecognitionStage = new BooleanSetting(Metadata.UsePlateSizeSpecifiedLimitsInRecognitionStage),
            this.RecognitionMethod = new EnumSetting<RecognitionMethod>(Metadata.RecognitionMethod),
            this.IsInvertingColorsOnLPRNet = new BooleanSetting(Metadata.IsInvertingColorsOnLPRNet),
            this.QuadWarpType = new EnumSetting<QuadWarpType>(Metadata.QuadWarpType),
            this.ConfidenceCalcType = new EnumSetting<ConfidenceCalcType>(Metadata.ConfidenceCalcType)
        };

        // In a 32-bit process both classification flags are locked. Their allowed values there are
        // only false, and Fetch checks ReadOnly to avoid overwriting them.
        this.IsVehicleTypeClassificationEnabled.ReadOnly = Environment.Is64BitProcess == false;
        // Must stay in step with the line above and with
        // Values.IsSpecialTransportClassificationEnabled, which offers only false when the process
        // is not 64-bit.
        this.IsSpecialTransportClassificationEnabled.ReadOnly = Environment.Is64BitProcess == false;
    }

    /// <summary>Gets the current algorithm settings.</summary>
    /// <returns>The algorithm settings.</returns>
    public override CompositeAlgorithmParameters GetSnapshot()
    {
        // The vehicle detection setting holds just the enum. It is wrapped here, and Fetch reads
        // it back through VehicleDetectionType.
        var vehicleDetectionStrategy = new VehicleDetectionStrategy(this.VehicleDetectionStrategy.Value);
        // The arguments are positional, so their order must match the CompositeAlgorithmParameters
        // constructor. Localization and resizing are combined into one ProcessingStrategy, and
        // Fetch splits them apart again.
        return new CompositeAlgorithmParameters(this.IsVehicleTypeClassificationEnabled.Value,
                                                this.IsSpecialTransportClassificationEnabled.Value,
                                                new ProcessingStrategy(this.LocalizationStrategy.Value, this.ImageResizingStrategy.Value),
                                                vehicleDetectionStrategy,
                                                this.MaxAllowedUnrecognizedChars.Value,
                                                this.UsePlateSizeSpecifiedLimitsInRecognitionStage.Value,
                                                this.RecognitionMethod.Value,
                                                this.IsInvertingColorsOnLPRNet.Value,
                                                this.QuadWarpType.Value,
                                                this.ConfidenceCalcType.Value);
    }

    /// <summary>Fetch specified algorithm parameters into current algorithm settings.</summary>
    /// <param name="parameters">Parameters.</param>
    public override void Fetch(CompositeAlgorithmParameters parameters)
    {
        // A null parameters object fails here, before any setting has been changed, so a failed
        // call leaves the settings untouched.
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        // NOTE эти параметры зависят от Environment.Is64BitProcess, могут быть не записаны в конфигурационный файл, модифицированный под другой дистрибутив.
        // NOTE Поэтому, должны переопределяться только при позволительных значениях.
        if (this.IsVehicleTypeClassificationEnabled.ReadOnly == false)
        {
            // Reached only in a 64-bit process. For example, in a 32-bit process, a parameters
            // object carrying true leaves this setting at its current value.
            this.IsVehicleTypeClassificationEnabled.Value = parameters.IsVehicleTypeClassificationEnabled;
        }

        // Same guard as above, for the special transport flag.
        if (this.IsSpecialTransportClassificationEnabled.ReadOnly == false)
        {
            this.IsSpecialTransportClassificationEnabled.Value = parameters.IsSpecialTransportClassificationEnabled;
        }

        // ProcessingStrategy carries two values, which are split back into the two separate enum
        // settings here.
        this.LocalizationStrategy.Value = parameters.ProcessingStrategy.Localization;
        this.ImageResizingStrategy.Value = parameters.ProcessingStrategy.ImageResizing;
        // The parameter name differs from the setting name. The metadata gives this setting the
        // interval 0 to 10 with a step of 1.
        this.MaxAllowedUnrecognizedChars.Value = parameters.AllowedUnrecognizedSymbolCount;
        this.UsePlateSizeSpecifiedLimitsInRecognitionStage.Value = parameters.UsePlateSizeSpecifiedLimitsInRecognitionStage;
        // Unlike the classification flags, this is assigned unconditionally, even when the process
        // is 32-bit and the method list is limited to Standard.
        this.RecognitionMethod.Value = parameters.RecognitionMethod;
        this.IsInvertingColorsOnLPRNet.Value = parameters.IsInvertingColorsOnLPRNet;
        this.QuadWarpType.Value = parameters.QuadWarpType;
        // Unwraps the enum from the VehicleDetectionStrategy object that GetSnapshot built.
        this.VehicleDetectionStrategy.Value = parameters.VehicleDetectionStrategy.VehicleDetectionType;
        this.ConfidenceCalcType.Value = parameters.ConfidenceCalcType;
    }

    /// <summary>
    /// Upper bound read by the interval metadata of MaxAllowedUnrecognizedChars.
    /// </summary>
    private static class Maximum
    {
        public const int MaxAllowedUnrecognizedChars = 10;
    }

    /// <summary>
    /// Lower bound for the same setting. Together with Maximum it allows 0 through 10 unrecognized
    /// characters.
    /// </summary>
    private static class Minimum
    {
        public const int MaxAllowedUnrecognizedChars = 0;
    }

    /// <summary>
    /// Allowed-value lists for the restricted metadata entries. Most of them narrow the choice when
    /// the process is not 64-bit.
    /// </summary>
    private static class Values
    {
        /// <summary>
        /// Read by Metadata.LocalizationStrategy when its metadata is created. The list is taken
        /// from the full enum and then filtered, so any new enum member appears automatically.
        /// </summary>
        public static IEnumerable<LocalizationStrategy> Strategies
        {
            get
            {
                // In a 64-bit process every LocalizationStrategy member is allowed.
                if (Environment.Is64BitProcess == true)
                {
                    return Enum.GetValues(typeof(LocalizationStrategy)).Cast<LocalizationStrategy>();
                }

                // Without a 64-bit process, YOLO is removed from the localization choices while
                // every other strategy stays.
                return Enum.GetValues(typeof(LocalizationStrategy)).Cast<LocalizationStrategy>().Where(s => s != Algorithms.LocalizationStrategy.YoloLocalization);
            }
        }

        /// <summary>
        /// Read by Metadata.VehicleDetectionStrategy. In a 64-bit process every member of the enum
        /// is offered.
        /// </summary>
        public static IEnumerable<VehicleDetectionType> VehicleDetectionStrategies
        {
            get
            {
                if (Environment.Is64BitProcess == true)
                {
                    return Enum.GetValues(typeof(VehicleDetectionType)).Cast<VehicleDetectionType>();
                }

                // In a 32-bit process vehicle detection offers only motion detection, whatever other detection
                // types exist.
                return new List<VehicleDetectionType> { VehicleDetectionType.MotionDetectionStrategy };
            }
        }

        /// <summary>
        /// Read by Metadata.RecognitionMethod. The filter keeps only Standard, so the 32-bit list
        /// has at most that one element.
        /// </summary>
        public static IEnumerable<RecognitionMethod> Methods
        {
            get
            {
                if (Environment.Is64BitProcess == true)
                {
                    return Enum.GetValues(typeof(RecognitionMethod)).Cast<RecognitionMethod>();
                }

                // In a 32-bit process the recognition method is limited to Standard.
                return Enum.GetValues(typeof(RecognitionMethod)).Cast<RecognitionMethod>().Where(method => method == Algorithms.RecognitionMethod.Standard);
            }
        }

        /// <summary>
        /// The 64-bit case offers both values, true listed first. The 32-bit case offers only
        /// false, which matches the ReadOnly lock set in the constructor.
        /// </summary>
        public static IEnumerable<bool> IsVehicleTypeClassificationEnabled
        {
            get
            {
                if (Environment.Is64BitProcess == true)
                {
                    return new[] { true, false };
                }

                return new[] { false };
            }
        }

        /// <summary>
        /// Mirrors IsVehicleTypeClassificationEnabled for the special transport flag, with the same
        /// true-and-false or false-only split.
        /// </summary>
        public static IEnumerable<bool> IsSpecialTransportClassificationEnabled
        {
            get
            {
                if (Environment.Is64BitProcess == true)
                {
                    return new[] { true, false };
                }

                return new[] { false };
            }
        }

        /// <summary>
        /// Not filtered by process bitness. A new query over the enum is built on each read.
        /// </summary>
        public static IEnumerable<QuadWarpType> QuadWarpType => Enum.GetValues(typeof(QuadWarpType)).Cast<QuadWarpType>();

        /// <summary>
        /// A static field, so Enum.GetValues runs once when Values is initialized. The Cast remains
        /// lazy and is evaluated whenever the list is enumerated.
        /// </summary>
        public static IEnumerable<ConfidenceCalcType> ConfidenceCalcType = Enum.GetValues(typeof(ConfidenceCalcType)).Cast<ConfidenceCalcType>();
    }

    /// <summary>
    /// Static descriptions of each setting, built once on first access to Metadata, which happens
    /// during the first constructor call. The bitness-dependent lists are therefore captured at
    /// that moment.
    /// </summary>
    private static class Metadata
    {
        /// <summary>
        /// The default comes from the vehicle detection type inside the Defaults strategy object,
        /// matching the enum-only value the setting holds.
        /// </summary>
        [NotNull]
        public static RestrictedSettingMetadata<VehicleDetectionType> VehicleDetectionStrategy { get; } = new()
        {
            Name = nameof(VehicleDetectionStrategy),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(VehicleDetectionStrategy)),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.VehicleDetectionStrategy.VehicleDetectionType,
            ValidValues = CompositeAlgorithmSettings.Values.VehicleDetectionStrategies
        };

        /// <summary>
        /// Declared as restricted metadata so it can carry the bitness-dependent allowed list. The
        /// constructor casts it to SettingMetadata&lt;bool&gt; to build a BooleanSetting.
        /// </summary>
        [NotNull]
        public static RestrictedSettingMetadata<bool> IsVehicleTypeClassificationEnabled { get; } = new()
        {
            Name = nameof(IsVehicleTypeClassificationEnabled),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(IsVehicleTypeClassificationEnabled)),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.IsVehicleTypeClassificationEnabled,
            ValidValues = CompositeAlgorithmSettings.Values.IsVehicleTypeClassificationEnabled
        };

        [NotNull]
        public static RestrictedSettingMetadata<bool> IsSpecialTransportClassificationEnabled { get; } = new()
        {
            Name = nameof(IsSpecialTransportClassificationEnabled),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(IsSpecialTransportClassificationEnabled)),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.IsSpecialTransportClassificationEnabled,
            ValidValues = CompositeAlgorithmSettings.Values.IsSpecialTransportClassificationEnabled
        };

        /// <summary>
        /// The default is the Localization part of the default ProcessingStrategy. Allowed values
        /// come from Values.Strategies.
        /// </summary>
        [NotNull]
        public static RestrictedSettingMetadata<LocalizationStrategy> LocalizationStrategy { get; } = new()
        {
            Name = nameof(LocalizationStrategy),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(LocalizationStrategy)),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.ProcessingStrategy.Localization,
            ValidValues = CompositeAlgorithmSettings.Values.Strategies
        };

        /// <summary>
        /// The default is the ImageResizing part of the default ProcessingStrategy. Unlike the
        /// other restricted entries, no ValidValues list is set here.
        /// </summary>
        [NotNull]
        public static RestrictedSettingMetadata<ImageResizingStrategy> ImageResizingStrategy { get; } = new()
        {
            Name = nameof(ImageResizingStrategy),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ImageResizingStrategy)),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.ProcessingStrategy.ImageResizing
        };

        /// <summary>
        /// Unlike the other entries, the name and the display key use the literal
        /// "MaxAllowedUnrecog" instead of nameof. Renaming the property therefore does not change
        /// them.
        /// </summary>
        [NotNull]
        public static IntervalSettingMetadata<int> MaxAllowedUnrecognizedChars { get; } = new()
        {
            Name = "MaxAllowedUnrecog",
            DisplayNameSource = new LocalizedString(LocalizationScope + "MaxAllowedUnrecog"),
            FormatString = "{0}",
            MinimumValue = Minimum.MaxAllowedUnrecognizedChars,
            MaximumValue = Maximum.MaxAllowedUnrecognizedChars,
            DefaultValue = CompositeAlgorithmParameters.Defaults.AllowedUnrecognizedSymbolCount,
            Step = 1
        };

        /// <summary>
        /// Plain, unrestricted boolean metadata. It is passed directly to BooleanSetting without a
        /// cast.
        /// </summary>
        [NotNull]
        public static SettingMetadata<bool> UsePlateSizeSpecifiedLimitsInRecognitionStage { get; } = new()
        {
            Name = nameof(UsePlateSizeSpecifiedLimitsInRecognitionStage),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(UsePlateSizeSpecifiedLimitsInRecognitionStage)),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.UsePlateSizeSpecifiedLimitsInRecognitionStage
        };

        /// <summary>
        /// Plain boolean metadata for the LPRNet color inversion flag, also passed directly to
        /// BooleanSetting.
        /// </summary>
        [NotNull]
        public static SettingMetadata<bool> IsInvertingColorsOnLPRNet { get; } = new()
        {
            Name = nameof(IsInvertingColorsOnLPRNet),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(IsInvertingColorsOnLPRNet)),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.IsInvertingColorsOnLPRNet
        };

        /// <summary>
        /// Besides the display name, this entry has a description key formed by appending
        /// "Description" to the setting name.
        /// </summary>
        [NotNull]
        public static RestrictedSettingMetadata<RecognitionMethod> RecognitionMethod { get; } = new()
        {
            Name = nameof(RecognitionMethod),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(RecognitionMethod)),
            DescriptionSource = new LocalizedString(LocalizationScope + nameof(RecognitionMethod) + "Description"),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.RecognitionMethod,
            ValidValues = CompositeAlgorithmSettings.Values.Methods
        };

        /// <summary>
        /// Also has a description key. Its allowed values are the whole QuadWarpType enum, whatever
        /// the process bitness.
        /// </summary>
        [NotNull]
        public static RestrictedSettingMetadata<QuadWarpType> QuadWarpType { get; } = new()
        {
            Name = nameof(QuadWarpType),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(QuadWarpType)),
            DescriptionSource = new LocalizedString(LocalizationScope + nameof(QuadWarpType) + "Description"),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.QuadWarpType,
            ValidValues = CompositeAlgorithmSettings.Values.QuadWarpType
        };

        /// <summary>
        /// Also has a description key. Its allowed values come from the static
        /// Values.ConfidenceCalcType field.
        /// </summary>
        public static RestrictedSettingMetadata<ConfidenceCalcType> ConfidenceCalcType { get; } = new()
        {
            Name = nameof(ConfidenceCalcType),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ConfidenceCalcType)),
            DescriptionSource = new LocalizedString(LocalizationScope + nameof(ConfidenceCalcType) + "Description"),
            FormatString = "{0}",
            DefaultValue = CompositeAlgorithmParameters.Defaults.ConfidenceCalcType,
            ValidValues = CompositeAlgorithmSettings.Values.ConfidenceCalcType
        };
    }
}

/*
 * Holds the plate-corner detector's four tuning values, a launch count, horizontal and vertical
 * expansion, and a confidence threshold, as bounded, editable settings. It converts them to and
 * from PlateCornersDetectorParameters. Defaults and interval bounds come from that parameters
 * type's Defaults, Minimum and Maximum members, so range changes belong there, while steps and
 * localized labels and descriptions are set here. GetSnapshot reads the current values into a new
 * parameters object, and Fetch writes one back.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.Settings;

public sealed class PlateCornersDetectorSettings : AlgorithmSettingsBase<PlateCornersDetectorParameters>
{
    private static readonly LocalizationScope LocalizationScope;

    /// <summary>
    /// Sets the scope before any instance is constructed, so Metadata's static constructor,
    /// triggered from the instance constructor, finds it ready when building label and description
    /// strings.
    /// </summary>
    static PlateCornersDetectorSettings()
    {
        LocalizationScope = new LocalizationScope("Recar2.PlateCornersDetection.Settings");
        Locales.LoadFromAssembly(typeof(PlateCornersDetectorSettings).Assembly);
    }

    public PlateCornersDetectorSettings()
    {
        // Each assignment fills a get-only property and an array element with the same object.
        // ExpandVertical takes its metadata from the property spelled ЕxpandVertical.
        Settings = new ISetting[]
        {
            LaunchesCount = new IntegerSetting(Metadata.LaunchesCount),
            ExpandHorizontal = new DoubleSetting(Metadata.ExpandHorizontal),
            ExpandVertical = new DoubleSetting(Metadata.ЕxpandVertical),
            PlateCornersConfidenceThreshold = new DoubleSetting(Metadata.PlateCornersConfidenceThreshold),
        };
    }

    [NotNull]
    public IIntervalSetting<int> LaunchesCount { get; }

    [NotNull]
    public IIntervalSetting<double> ExpandHorizontal { get; }

    [NotNull]
    public IIntervalSetting<double> ExpandVertical { get; }

    [NotNull]
    public IIntervalSetting<double> PlateCornersConfidenceThreshold { get; }

    /// <summary>
    /// After the null check, each value is copied into its setting. The
    /// PlateCornersConfidenceThreshold setting takes the parameters' ConfidenceThreshold.
    /// </summary>
    public override void Fetch(PlateCornersDetectorParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        LaunchesCount.Value = parameters.LaunchesCount;
        ExpandHorizontal.Value = parameters.ExpandHorizontal;
        ExpandVertical.Value = parameters.ExpandVertical;
        PlateCornersConfidenceThreshold.Value = parameters.ConfidenceThreshold;
    }

    /// <summary>
    /// Arguments are positional: launches, horizontal, vertical, then threshold. Swapping the two
    /// double-typed expansions would compile unnoticed.
    /// </summary>
    public override PlateCornersDetectorParameters GetSnapshot()
    {
        return new PlateCornersDetectorParameters(LaunchesCount.Value, ExpandHorizontal.Value, ExpandVertical.Value,
                                                  PlateCornersConfidenceThreshold.Value);
    }

    private static class Metadata
    {
        static Metadata()
        {
            // Both the label and the description are looked up in the same scope, with the
            // description key formed by appending "Description" to the setting's name.
            LaunchesCount = new IntervalSettingMetadata<int>
            {
                Name = nameof(LaunchesCount),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(LaunchesCount)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(LaunchesCount) + "Description"),
                FormatString = "{0}",
                DefaultValue = PlateCornersDetectorParameters.Defaults.LaunchesCount,
                MinimumValue = PlateCornersDetectorParameters.Minimum.LaunchesCount,
                MaximumValue = PlateCornersDetectorParameters.Maximum.LaunchesCount,
                Step = 1,
            };
            ExpandHorizontal = new IntervalSettingMetadata<double>
            {
                Name = nameof(ExpandHorizontal),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ExpandHorizontal)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(ExpandHorizontal) + "Description"),
                FormatString = "{0}",
                DefaultValue = PlateCornersDetectorParameters.Defaults.ExpandHorizontal,
                MinimumValue = PlateCornersDetectorParameters.Minimum.ExpandHorizontal,
                MaximumValue = PlateCornersDetectorParameters.Maximum.ExpandHorizontal,
                Step = 0.005,
            };
            // The nameof here names the outer class's ExpandVertical property, because Metadata's
            // own property is spelled ЕxpandVertical. The setting's Name therefore matches the
            // outer property's name.
            ЕxpandVertical = new IntervalSettingMetadata<double>
            {
                Name = nameof(ExpandVertical),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ExpandVertical)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(ExpandVertical) + "Description"),
                FormatString = "{0}",
                DefaultValue = PlateCornersDetectorParameters.Defaults.ExpandVertical,
                MinimumValue = PlateCornersDetectorParameters.Minimum.ExpandVertical,
                MaximumValue = PlateCornersDetectorParameters.Maximum.ExpandVertical,
                Step = 0.005,

            };
            // Moves in 0.05 steps between the bounds that PlateCornersDetectorParameters defines
            // for ConfidenceThreshold. Its Name is the longer property name, not
            // ConfidenceThreshold.
            PlateCornersConfidenceThreshold = new IntervalSettingMetadata<double>
            {
                Name = nameof(PlateCornersConfidenceThreshold),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(PlateCornersConfidenceThreshold)),
                DescriptionSource = new LocalizedString(LocalizationScope + nameof(PlateCornersConfidenceThreshold) + "Description"),
                FormatString = "{0}",
                DefaultValue = PlateCornersDetectorParameters.Defaults.ConfidenceThreshold,
                MinimumValue = PlateCornersDetectorParameters.Minimum.ConfidenceThreshold,
                MaximumValue = PlateCornersDetectorParameters.Maximum.ConfidenceThreshold,
                Step = 0.05,
            };
        }

        [NotNull]
        public static IntervalSettingMetadata<int> LaunchesCount { get; }

        [NotNull]
        public static IntervalSettingMetadata<double> ExpandHorizontal { get; }

        [NotNull]
        public static IntervalSettingMetadata<double> ЕxpandVertical { get; }

        [NotNull]
        public static IntervalSettingMetadata<double> PlateCornersConfidenceThreshold { get; }
    }
}

/*
 * Holds the known-plates algorithm's two tuning values, a similarity floor and a maximum shift, as
 * bounded, editable settings, and converts them to and from KnownPlatesAlgorithmParameters. The
 * constructor builds each setting from static metadata that fixes its name, localized label,
 * interval, default and step. GetSnapshot reads the current values into a new parameters object,
 * and Fetch writes one back.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Recar2.Algorithms.Settings;

public sealed class KnownPlatesAlgorithmSettings : AlgorithmSettingsBase<KnownPlatesAlgorithmParameters>
{
    /// <summary>
    /// Runs before the first instance is built. The scope is therefore already set when the
    /// constructor first touches Metadata, whose static constructor reads it to build the labels.
    /// </summary>
    static KnownPlatesAlgorithmSettings()
    {
        LocalizationScope = new LocalizationScope("Recar2.KnownPlatesAlgorithm");
        Locales.LoadFromAssembly(typeof(KnownPlatesAlgorithmSettings).Assembly);
    }

    public KnownPlatesAlgorithmSettings()
    {
        // Each assignment stores the setting in its get-only property and is also an array
        // element, so the typed properties and Settings share the same objects.
        Settings = new ISetting[]
        {
            MinSimilarity = new DoubleSetting(Metadata.MinSimilarity),
            MaxShift = new IntegerSetting(Metadata.MaxShift)
        };
    }

    private static LocalizationScope LocalizationScope { get; }

    [NotNull]
    public IIntervalSetting<int> MaxShift { get; }

    [NotNull]
    public IIntervalSetting<double> MinSimilarity { get; }

    public override KnownPlatesAlgorithmParameters GetSnapshot()
    {
        return new KnownPlatesAlgorithmParameters(MinSimilarity.Value, MaxShift.Value);
    }

    public override void Fetch(KnownPlatesAlgorithmParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        MinSimilarity.Value = parameters.MinSimilarity;
        MaxShift.Value = parameters.MaxShift;
    }

    private static class Metadata
    {
        static Metadata()
        {
            MinSimilarity = new IntervalSettingMetadata<double>
            {
                Name = nameof(MinSimilarity),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinSimilarity)),
                FormatString = "{0}",
                MinimumValue = Minimum.MinSimilarity,
                MaximumValue = Maximum.MinSimilarity,
                DefaultValue = KnownPlatesAlgorithmParameters.Defaults.MinSimilarity,
                Step = 0.01
            };
            MaxShift = new IntervalSettingMetadata<int>
            {
                Name = nameof(MaxShift),
                DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxShift)),
                FormatString = "{0}",
                MinimumValue = Minimum.MaxShift,
                MaximumValue = Maximum.MaxShift,
                DefaultValue = KnownPlatesAlgorithmParameters.Defaults.MaxShift,
                Step = 1
            };
        }

        [NotNull]
        public static IntervalSettingMetadata<double> MinSimilarity { get; }

        [NotNull]
        public static IntervalSettingMetadata<int> MaxShift { get; }
    }

    /// <summary>
    /// Bounds: MinSimilarity runs from 0.0 to 1.0 in 0.01 steps, giving 101 positions, and MaxShift
    /// runs from 0 to 3, giving 4.
    /// </summary>
    private static class Maximum
    {
        public const double MinSimilarity = 1.0;

        public const int MaxShift = 3;
    }

    private static class Minimum
    {
        public const double MinSimilarity = 0.0;

        public const int MaxShift = 0;
    }
}

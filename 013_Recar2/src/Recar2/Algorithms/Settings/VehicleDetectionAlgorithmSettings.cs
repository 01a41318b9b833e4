/*
 * Exposes the vehicle detection tuning values as six bounded editable settings: five integer frame
 * counts and one confidence threshold. Bounds, display keys and defaults live in static metadata
 * built once per type, with the defaults taken from the parameters type's Defaults. The
 * constructor wraps each metadata item in a setting and lists it. Fetch loads the six values from
 * a parameters object, and GetSnapshot builds a new parameters object from the current values, so
 * Fetch followed by GetSnapshot returns the same six values.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Recar2.Algorithms.Settings;

public sealed class VehicleDetectionAlgorithmSettings : AlgorithmSettingsBase<VehicleDetectionAlgorithmParameters> {
    /// <summary>
    /// Every display key in the nested metadata is this scope combined with a member name.
    /// </summary>
    private static readonly LocalizationScope LocalizationScope = new("Recar2.VehicleDetectionAlgorithmSettings");
    
    /// <summary>
    /// Loads this assembly's localized resources once, before the first instance is created or a
    /// static member is used.
    /// </summary>
    static VehicleDetectionAlgorithmSettings() {
        Locales.LoadFromAssembly(typeof(VehicleDetectionAlgorithmSettings).Assembly);
    }
    
    public VehicleDetectionAlgorithmSettings() {
        // Each element is created and assigned to its property in one expression, so the
        // properties and the Settings list refer to the same objects.
        Settings = new ISetting[] {
            DetectEveryFrame = new IntegerSetting(Metadata.DetectEveryFrame),
            MinimumDetectedFrames = new IntegerSetting(Metadata.MinimumDetectedFrames),
            MaximumDetectedFrames = new IntegerSetting(Metadata.MaximumDetectedFrames),
            MinimumLostFrames = new IntegerSetting(Metadata.MinimumLostFrames),
            MaxLostFrames = new IntegerSetting(Metadata.MaxLostFrames),
            MinimumThresholdСonfidence = new DoubleSetting(Metadata.MinimumThresholdСonfidence),
        };
    }
    
    /// <summary>
    /// Возвращает интервал между приемами кадров
    /// </summary>
    public IIntervalSetting<int> DetectEveryFrame { get; }
    
    /// <summary>
    /// Возвращает минимальное количество найденных кадров
    /// </summary>
    public IIntervalSetting<int> MinimumDetectedFrames { get; }
    
    /// <summary>
    /// Возвращает максимальное количество найденных кадров
    /// </summary>
    public IIntervalSetting<int> MaximumDetectedFrames { get; }
   
    /// <summary>
    /// Возвращает минимальное количество потерянных кадров
    /// </summary>
    public IIntervalSetting<int> MinimumLostFrames { get; }
    
    /// <summary>
    /// Возвращает максимальное количество потерянных кадров
    /// </summary>
    public IIntervalSetting<int> MaxLostFrames { get; }
    
    /// <summary>
    /// Возвращает минимальный порог уверенности
    /// </summary>
    public IIntervalSetting<double> MinimumThresholdСonfidence { get; }

    /// <summary>
    /// Throws on null before any value is written; the values are then written one at a time, in
    /// the same order as the Settings list.
    /// </summary>
    public override void Fetch(VehicleDetectionAlgorithmParameters parameters) {
        Argument.IsNotNull(parameters, nameof(parameters));
        DetectEveryFrame.Value = parameters.DetectEveryFrame;
        MinimumDetectedFrames.Value = parameters.MinimumDetectedFrames;
        MaximumDetectedFrames.Value = parameters.MaximumDetectedFrames;
        MinimumLostFrames.Value = parameters.MinimumLostFrames;
        MaxLostFrames.Value = parameters.MaxLostFrames;
        MinimumThresholdСonfidence.Value = parameters.MinimumThresholdСonfidence;
    }

    public override VehicleDetectionAlgorithmParameters GetSnapshot() {
        // Arguments are positional, so their order must match the parameters constructor; the five
        // ints could be swapped with no compile error.
        return new VehicleDetectionAlgorithmParameters(DetectEveryFrame.Value, MinimumDetectedFrames.Value, 
            MaximumDetectedFrames.Value, MinimumLostFrames.Value,
            MaxLostFrames.Value,MinimumThresholdСonfidence.Value);
    }

    /// <summary>
    /// Static, so the metadata and its defaults are read once and shared by all instances.
    /// </summary>
    private static class Metadata {
        /// <summary>
        /// All five frame counts share the range 1 to 30. Each bound applies to its own setting
        /// only; no shown code ties a minimum count to its matching maximum.
        /// </summary>
        [NotNull]
        public static IntervalSettingMetadata<int> DetectEveryFrame { get; } = new()
        {
            Name = nameof(DetectEveryFrame),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(DetectEveryFrame)),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 30,
            DefaultValue = VehicleDetectionAlgorithmParameters.Defaults.DetectEveryFrame
        };

        [NotNull]
        public static IntervalSettingMetadata<int> MinimumDetectedFrames { get; } = new()
        {
            Name = nameof(MinimumDetectedFrames),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinimumDetectedFrames)),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 30,
            DefaultValue = VehicleDetectionAlgorithmParameters.Defaults.MinimumDetectedFrames
        };
         
        [NotNull]
        public static IntervalSettingMetadata<int> MaximumDetectedFrames { get; } = new()
        {
            Name = nameof(MaximumDetectedFrames),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaximumDetectedFrames)),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 30,
            DefaultValue = VehicleDetectionAlgorithmParameters.Defaults.MaximumDetectedFrames
        };
        
        [NotNull]
        public static IntervalSettingMetadata<int> MinimumLostFrames { get; } = new()
        {
            Name = nameof(MinimumLostFrames),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinimumLostFrames)),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 30,
            DefaultValue = VehicleDetectionAlgorithmParameters.Defaults.MinimumLostFrames
        };
         
        [NotNull]
        public static IntervalSettingMetadata<int> MaxLostFrames { get; } = new()
        {
            Name = nameof(MaxLostFrames),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MaxLostFrames)),
            FormatString = "{0}",
            MinimumValue = 1,
            MaximumValue = 30,
            DefaultValue = VehicleDetectionAlgorithmParameters.Defaults.MaxLostFrames
        };
        
        
        /// <summary>
        /// Confidence runs from 0 to 1 in steps of 0.05, which gives 21 grid values: 0, 0.05, and
        /// so on up to 0.95 and 1.
        /// </summary>
        [NotNull]
        public static IntervalSettingMetadata<double> MinimumThresholdСonfidence { get; } = new()
        {
            Name = nameof(MinimumThresholdСonfidence),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(MinimumThresholdСonfidence)),
            FormatString = "{0}",
            MinimumValue = 0,
            MaximumValue = 1,
            DefaultValue = VehicleDetectionAlgorithmParameters.Defaults.MinimumThresholdСonfidence,
            Step = 0.05
        };
        
        
    }
    
}

/*
 * Exposes the plate detector's confidence and IoU thresholds as two bounded float settings. Static
 * metadata reads the defaults and both bounds from the parameters type, so the offered ranges
 * follow whatever that type declares. Fetch copies both values in, and GetSnapshot builds a new
 * parameters object from the current values.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Recar2.Algorithms.Settings;

/// <summary>
/// Набор свойств, конфигурирующих Yolo детектор
/// </summary>
public sealed class YoloPlateDetectorSettings : AlgorithmSettingsBase<YoloPlateDetectorParameters> {
    /// <summary>
    /// Prefix for the display and description keys built in the nested metadata.
    /// </summary>
    private static readonly LocalizationScope LocalizationScope = new("Recar2.YoloPlateDetection.Settings");
    
    static YoloPlateDetectorSettings() {
        Locales.LoadFromAssembly(typeof(YoloPlateDetectorSettings).Assembly);
    }
    
    public YoloPlateDetectorSettings() {
        // The same setting objects go into the properties and into the Settings list.
        Settings = new ISetting[] {
            ConfidenceThreshold = new FloatSetting(Metadata.ConfidenceThreshold),
            IouThreshold = new FloatSetting(Metadata.IouThreshold)
        };
    }
    
    /// <summary>
    /// Получает порог доверия
    /// </summary>
    [NotNull]
    public IIntervalSetting<float> ConfidenceThreshold { get; }
    
    /// <summary>
    /// Получает Iou-Порог
    /// </summary>
    [NotNull]
    public IIntervalSetting<float> IouThreshold { get; }

    /// <summary>
    /// Throws on null before writing; confidence is written before IoU.
    /// </summary>
    public override void Fetch(YoloPlateDetectorParameters parameters) {
        Argument.IsNotNull(parameters, nameof(parameters));
        ConfidenceThreshold.Value = parameters.ConfidenceThreshold;
        IouThreshold.Value = parameters.IouThreshold;
    }

    public override YoloPlateDetectorParameters GetSnapshot() {
        // Both arguments are float, so their order must match the constructor's, or the two
        // thresholds swap silently.
        return new YoloPlateDetectorParameters(
            ConfidenceThreshold.Value,
            IouThreshold.Value);
    }

    private static class Metadata {

        /// <summary>
        /// Bounds come from the parameters type's Minimum and Maximum rather than literals, and the
        /// step of 0.05 sets the increment between offered values.
        /// </summary>
        [NotNull]
        public static IntervalSettingMetadata<float> ConfidenceThreshold { get; } = new() {
            Name = nameof(ConfidenceThreshold),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(ConfidenceThreshold)),
            DescriptionSource = new LocalizedString(LocalizationScope + "ConfidenceThresholdDescription"),
            FormatString = "{0}",
            DefaultValue = YoloPlateDetectorParameters.Defaults.ConfidenceThreshold,
            MinimumValue = YoloPlateDetectorParameters.Minimum.ConfidenceThreshold,
            MaximumValue = YoloPlateDetectorParameters.Maximum.ConfidenceThreshold,
            Step = 0.05f
        };
        
        /// <summary>
        /// Same layout as the confidence metadata, with its own description key and its own bounds
        /// from the parameters type.
        /// </summary>
        [NotNull]
        public static IntervalSettingMetadata<float> IouThreshold { get; } = new() {
            Name = nameof(IouThreshold),
            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(IouThreshold)),
            DescriptionSource = new LocalizedString(LocalizationScope + "IouThresholdDescription"),
            FormatString = "{0}",
            DefaultValue = YoloPlateDetectorParameters.Defaults.IouThreshold,
            MinimumValue = YoloPlateDetectorParameters.Minimum.IouThreshold,
            MaximumValue = YoloPlateDetectorParameters.Maximum.IouThreshold,
            Step = 0.05f
        };
    }
}

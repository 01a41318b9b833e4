/*
 * Exposes the three vehicle detector parameters as editable setup settings built from shared
 * static metadata. The constructor creates one setting per parameter and registers all three in
 * Settings. GetSnapshot turns the current setting values into a new VehicleDetectorParameters, and
 * Fetch copies an existing parameters object back into the settings. The setting names differ from
 * the parameter names: NeedDetectCount maps to DetectedFrameCount and Skip maps to
 * NonDetectedFrameCount.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Controls;
using Dalledor.Setup.Settings;
using Recar2.Algorithms.Settings;

namespace Recar2.Algorithms.UI
{
    public sealed class VehicleDetectorSettings : AlgorithmSettingsBase<VehicleDetectorParameters>
    {
        #region Constants and Fields

        /// <summary>
        /// Prefix for every localized display name and description key built in Metadata, so all
        /// keys of this class share one scope.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.VehicleDetection.Settings");

        #endregion



        #region Construction

        public VehicleDetectorSettings()
        {
            // Each setting is assigned to its property inside the array initializer, so the
            // objects listed in Settings are the same instances that GetSnapshot and Fetch read
            // and write.
            Settings = new IGeneralSetting[] {
                                                 Threshold = new DoubleSetting(Metadata.Threshold),
                                                 NeedDetectCount = new IntegerSetting(Metadata.NeedDetectCount),
                                                 Skip = new IntegerSetting(Metadata.Skip),
                                             };

            // Only the two integer settings get up-down control options here; Threshold keeps
            // whatever control options DoubleSetting has by default.
            NeedDetectCount.SettingControlOptions = UpDownSettingControl<int>.CreateSettingControlOptions();
            Skip.SettingControlOptions = UpDownSettingControl<int>.CreateSettingControlOptions();
        }

        #endregion



        #region Properties

        public DoubleSetting Threshold { get; }

        public IntegerSetting NeedDetectCount { get; }

        public IntegerSetting Skip { get; }

        #endregion



        #region AlgorithmSettingsBase<VehicleDetectorParameters> Overrides

        /// <summary>
        /// Arguments go in constructor order: threshold, then the detected frame count from
        /// NeedDetectCount, then the non-detected frame count from Skip.
        /// </summary>
        public override VehicleDetectorParameters GetSnapshot()
        {
            return new VehicleDetectorParameters(Threshold.Value, NeedDetectCount.Value, Skip.Value);
        }

        /// <summary>
        /// Null parameters are rejected before any setting changes, so a failed call leaves all
        /// three values as they were.
        /// </summary>
        public override void Fetch(VehicleDetectorParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));

            Threshold.Value = parameters.Threshold;
            // Renamed pairing: DetectedFrameCount feeds NeedDetectCount, matching the Name given
            // in Metadata.
            NeedDetectCount.Value = parameters.DetectedFrameCount;
            Skip.Value = parameters.NonDetectedFrameCount;
        }

        #endregion



        #region Nested Metadata Type

        /// <summary>
        /// Holds the name, localized texts, default and bounds for each setting; its static
        /// constructor runs once, before the first instance constructor reads these properties.
        /// </summary>
        private static class Metadata
        {
            #region Properties

            public static IntervalSettingMetadata<double> Threshold { get; }

            public static IntervalSettingMetadata<int> NeedDetectCount { get; }

            public static IntervalSettingMetadata<int> Skip { get; }

            #endregion



            #region Construction

            static Metadata()
            {
                // Defaults and bounds come from VehicleDetectorParameters, so limits are defined
                // in one place; the description key is the property name plus "Description", for
                // example "ThresholdDescription" within the scope.
                Threshold = new IntervalSettingMetadata<double> {
                                                                    Name = nameof(VehicleDetectorParameters.Threshold),
                                                                    DisplayNameSource = new LocalizedString(LocalizationScope + nameof(VehicleDetectorParameters.Threshold)),
                                                                    DescriptionSource = new LocalizedString(LocalizationScope + (nameof(VehicleDetectorParameters.Threshold) + "Description")),
                                                                    FormatString = "{0}",
                                                                    DefaultValue = VehicleDetectorParameters.Defaults.Threshold,
                                                                    MinimumValue = VehicleDetectorParameters.Minimum.Threshold,
                                                                    MaximumValue = VehicleDetectorParameters.Maximum.Threshold,
                                                                    Step = 0.05,
                                                                };

                // Name is the parameter property name, DetectedFrameCount, not the setting
                // property name NeedDetectCount.
                NeedDetectCount = new IntervalSettingMetadata<int> {
                                                                       Name = nameof(VehicleDetectorParameters.DetectedFrameCount),
                                                                       DisplayNameSource = new LocalizedString(LocalizationScope + nameof(VehicleDetectorParameters.DetectedFrameCount)),
                                                                       DescriptionSource = new LocalizedString(LocalizationScope + (nameof(VehicleDetectorParameters.DetectedFrameCount) + "Description")),
                                                                       FormatString = "{0}",
                                                                       DefaultValue = VehicleDetectorParameters.Defaults.DetectedFrameCount,
                                                                       MinimumValue = VehicleDetectorParameters.Minimum.DetectedFrameCount,
                                                                       MaximumValue = VehicleDetectorParameters.Maximum.DetectedFrameCount
                                                                   };

                // Skip is named and bounded after NonDetectedFrameCount, the same renamed pairing
                // that Fetch uses.
                Skip = new IntervalSettingMetadata<int> {
                                                            Name = nameof(VehicleDetectorParameters.NonDetectedFrameCount),
                                                            DisplayNameSource = new LocalizedString(LocalizationScope + nameof(VehicleDetectorParameters.NonDetectedFrameCount)),
                                                            DescriptionSource = new LocalizedString(LocalizationScope + (nameof(VehicleDetectorParameters.NonDetectedFrameCount) + "Description")),
                                                            FormatString = "{0}",
                                                            DefaultValue = VehicleDetectorParameters.Defaults.NonDetectedFrameCount,
                                                            MinimumValue = VehicleDetectorParameters.Minimum.NonDetectedFrameCount,
                                                            MaximumValue = VehicleDetectorParameters.Maximum.NonDetectedFrameCount
                                                        };
            }

            #endregion
        }

        #endregion
    }
}

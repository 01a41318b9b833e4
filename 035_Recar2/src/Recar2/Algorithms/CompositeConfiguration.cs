/*
 * Groups the parameter sources of every algorithm stage into one composite that the base class
 * loads, saves and resets as a unit. The constructor creates and registers each stage's
 * configuration object, and only the decision stage receives the channel-mode preset. Clone builds
 * a fresh composite with the same preset. It then assigns each new source's Parameters from the
 * matching source of this instance, so the copy starts from these values instead of defaults.
 */
using System;
using Dalledor;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    public class CompositeConfiguration : CompositeConfigurationBase, ICloneable
    {
        /// <summary>
        /// Kept so Clone can build an instance with the same preset. Otherwise it is used only to
        /// construct the decision stage configuration.
        /// </summary>
        private readonly VideoChannelMode _defaultsPreset;

        /// <summary>
        /// Each source is created in the constructor as a concrete configuration and registered
        /// with the base, so Load, Save and SetDefaults reach it through these same objects.
        /// </summary>
        [NotNull]
        public IParametersSource<SpeedMeasureParameters> SpeedControlConfiguration { get; }

        [NotNull]
        public IParametersSource<CompositeAlgorithmParameters> CompositeAlgorithmConfiguration { get; }

        [NotNull]
        public IParametersSource<ConvenientAlgorithmParameters> ConvenientAlgorithmConfiguration { get; }

        [NotNull]
        public IParametersSource<MotionDetectionAlgParameters> MotionDetectionPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<PlateLocalizationAlgParameters> PlateLocalizationPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<RecogStencilAlgParameters> PlateRecognitionPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<DecisionAlgParameters> DecisionPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<VehicleTypeClassifierParameters> VehicleTypeClassificationPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<YoloPlateDetectorParameters> YoloPlateDetectionPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<PlateCornersDetectorParameters> PlateCornersDetectionPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<PlateRecognizerParameters> LprNetPhaseConfiguration { get; }

        [NotNull]
        public IParametersSource<VehicleDetectionAlgorithmParameters> OpenVinoVehicleDetectionAlgorithmConfiguration { get; }

        /// <summary>
        /// The registration order here is the order in which the base loads, saves, resets and
        /// enumerates the stages. A new stage must be registered here and also listed in Clone.
        /// </summary>
        public CompositeConfiguration(VideoChannelMode defaultsPreset)
        {
            this._defaultsPreset = defaultsPreset;
            CompositeAlgorithmConfiguration = RegisterConfiguration(new CompositeAlgorithmConfiguration());
            ConvenientAlgorithmConfiguration = RegisterConfiguration(new ConvenientAlgorithmConfiguration());
            MotionDetectionPhaseConfiguration = RegisterConfiguration(new MotionDetectionPhaseConfiguration());
            PlateLocalizationPhaseConfiguration = RegisterConfiguration(new PlateLocalizationPhaseConfiguration());
            PlateRecognitionPhaseConfiguration = RegisterConfiguration(new PlateRecognitionPhaseConfiguration());
            DecisionPhaseConfiguration = RegisterConfiguration(new DecisionPhaseConfiguration(defaultsPreset));
            VehicleTypeClassificationPhaseConfiguration = RegisterConfiguration(new VehicleTypeClassificationPhaseConfiguration());
            YoloPlateDetectionPhaseConfiguration = RegisterConfiguration(new YoloPlateDetectionPhaseConfiguration());
            PlateCornersDetectionPhaseConfiguration = RegisterConfiguration(new PlateCornersDetectionPhaseConfiguration());
            LprNetPhaseConfiguration = RegisterConfiguration(new LprNetPhaseConfiguration());
            SpeedControlConfiguration = RegisterConfiguration(new SpeedMeasureConfiguration());
            OpenVinoVehicleDetectionAlgorithmConfiguration = RegisterConfiguration(new VehicleDetectionAlgorithmConfiguration());
        }

        /// <summary>
        /// Each nested initializer of the form X = { Parameters = ... } sets Parameters on the
        /// source the constructor already created, not on a new source. Any stage left out of this
        /// list keeps its defaults in the clone.
        /// </summary>
        public CompositeConfiguration Clone()
        {
            var compositeConfiguration = new CompositeConfiguration(this._defaultsPreset)
            {
                CompositeAlgorithmConfiguration = { Parameters = CompositeAlgorithmConfiguration.Parameters },
                ConvenientAlgorithmConfiguration = { Parameters = ConvenientAlgorithmConfiguration.Parameters },
                MotionDetectionPhaseConfiguration = { Parameters = MotionDetectionPhaseConfiguration.Parameters },
                PlateLocalizationPhaseConfiguration = { Parameters = PlateLocalizationPhaseConfiguration.Parameters },
                PlateRecognitionPhaseConfiguration = { Parameters = PlateRecognitionPhaseConfiguration.Parameters },
                DecisionPhaseConfiguration = { Parameters = DecisionPhaseConfiguration.Parameters },
                VehicleTypeClassificationPhaseConfiguration = { Parameters = VehicleTypeClassificationPhaseConfiguration.Parameters },
                YoloPlateDetectionPhaseConfiguration = { Parameters = YoloPlateDetectionPhaseConfiguration.Parameters },
                PlateCornersDetectionPhaseConfiguration = { Parameters = PlateCornersDetectionPhaseConfiguration.Parameters },
                LprNetPhaseConfiguration = { Parameters = LprNetPhaseConfiguration.Parameters },
                SpeedControlConfiguration = { Parameters = SpeedControlConfiguration.Parameters },
                OpenVinoVehicleDetectionAlgorithmConfiguration = { Parameters = OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters }
            };

            return compositeConfiguration;
        }

        /// <summary>
        /// The explicit ICloneable member returns the typed clone as an object.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}

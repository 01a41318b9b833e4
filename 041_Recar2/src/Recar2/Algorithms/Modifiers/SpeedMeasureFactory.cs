using Dalledor;
using Dalledor.AppServices;
using Dalledor.Primitives;
using Recar2.SpeedMeasure;
using System.Linq;

namespace Recar2.Algorithms.Modifiers
{
    /// <summary>
    /// factory of SpeedModifierBuilder
    /// </summary>
    public class SpeedMeasureFactory : IModifierDecisionFactory
    {
        /// <summary>
        /// name of modifier
        /// </summary>
        public string Name => "SpeedMeasureFactory";

        /// <summary>
        /// parameters
        /// </summary>
        public IParametersSource<SpeedMeasureParameters> Parameters { get; }

        /// <summary>
        /// constructor
        /// </summary>
        public SpeedMeasureFactory(CompositeConfiguration compositeConfiguration)
        {
            Verify.Argument.IsNotNull(compositeConfiguration, nameof(compositeConfiguration));
            Verify.Argument.IsNotNull(compositeConfiguration.SpeedControlConfiguration, nameof(compositeConfiguration.SpeedControlConfiguration));
            Parameters = compositeConfiguration.SpeedControlConfiguration;
        }

        /// <summary>
        /// create
        /// </summary>
        public IModifierDecision Create()
        {
            return new SpeedModifierBuilder(Parameters);
        }
    }

    /// <summary>
    /// modifier decision for speed measurements
    /// </summary>
    public class SpeedModifierBuilder : IModifierDecision
    {
        /// <summary>
        /// SpeedMeasure — a class that controls initialization and calls of speed measure algorithms
        /// </summary>
        public Recar2.SpeedMeasure.SpeedMeasure SpeedMeasure { get; }

        /// <summary>
        /// SpeedControlParameters
        /// </summary>
        public IParametersProvider<SpeedMeasureParameters> SpeedControlParameters { get; }

        /// <summary>
        /// constructor
        /// </summary>
        public SpeedModifierBuilder(IParametersProvider<SpeedMeasureParameters> parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            this.SpeedControlParameters = parameters;
            this.SpeedMeasure = new Recar2.SpeedMeasure.SpeedMeasure(parameters);
        }

        /// <summary>
        /// Builds the input of the speed measure algorithm from the frames of a decision.
        /// </summary>
        /// <param name="frames">all frames should be send to speed measure algorithm</param>
        /// <remarks>
        /// only location of car matters for speed measure algorithm
        /// </remarks>
        private FrameContainer GetFrameContainer(FrameData[] frames)
        {
            // Only the first variant of each frame is used; a frame with no variants gives null,
            // and ConvertData then throws.
            var data = frames.Select(x => ConvertData(x.Variants.FirstOrDefault(), x.Timestamp)).ToArray();
            Size sizeFrame = default(Size);
            FrameData firstFrame = frames.FirstOrDefault();
            if (firstFrame != null)
                sizeFrame = new Size(firstFrame.Width.GetValueOrDefault(), firstFrame.Height.GetValueOrDefault());
            // Speed needs a known frame size and at least two locations; otherwise the container
            // is marked invalid.
            bool isValid = (sizeFrame != Size.Empty) && (data.Length > 1);
            return new FrameContainer(data, sizeFrame, isValid);
        }

        /// <summary>
        /// converter
        /// </summary>
        /// <param name="plateVariant">plateVariant</param>
        /// <param name="dateTime">dateTime</param>
        /// <returns>FrameDataLocation</returns>
        private FrameDataLocation ConvertData(PlateVariant plateVariant, System.DateTime dateTime)
        {
            var variant = plateVariant;
            var timeStamp = dateTime;
            return new FrameDataLocation(variant.Variant.LocalizationZone, timeStamp);
        }

        /// <summary>
        /// call SpeedMeasure in algorithms
        /// </summary>
        public void Modify(InterimDecision interimDecision)
        {
            if (SpeedMeasure.IsEnabled)
            {
                var input = GetFrameContainer(interimDecision.Frames);
                float speed = SpeedMeasure.Process(input);
                // NaN means no measurement, and this clears any speed set earlier, so Decision
                // gets null.
                if (!float.IsNaN(speed))
                {
                    interimDecision.Speed = speed;
                }
                else
                    interimDecision.Speed = null;
            }
        }

        /// <summary>
        /// release resources
        /// </summary>
        public void Dispose()
        {
            // The modifier owns the speed measure it created and releases it here.
            SpeedMeasure?.Dispose();
        }

        /// <summary>
        /// empty realization for SpeedMeasure
        /// </summary>
        public void Update(IModifierArgs args)
        {
        }
    }
}

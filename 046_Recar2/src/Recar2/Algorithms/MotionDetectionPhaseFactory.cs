/*
 * Creates motion detection phases that all read parameters from the single provider given to the
 * factory. Each phase keeps its own background model and counters.
 */
using Dalledor;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    public class MotionDetectionPhaseFactory : IPhaseFactory<IMotionDetectionPhase>
    {
        [NotNull]
        public IParametersProvider<MotionDetectionAlgParameters> ParametersProvider { get; }

        public MotionDetectionPhaseFactory( IParametersProvider<MotionDetectionAlgParameters> parametersProvider )
        {
            Verify.Argument.IsNotNull( parametersProvider, nameof( parametersProvider ) );

            this.ParametersProvider = parametersProvider;
        }

        /// <summary>
        /// The reqiester argument is not used; every call builds a new, independent detector.
        /// </summary>
        public virtual IMotionDetectionPhase CreatePhase( string reqiester )
        {
            return new MotionDetectionAlg( this.ParametersProvider );
        }
    }
}

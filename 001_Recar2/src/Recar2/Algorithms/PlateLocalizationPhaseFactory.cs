/*
 * Builds plate localization phases. Each call returns a new PlateLocalizationAlg that shares the
 * provider, so per-call buffers are never shared between phases, and the requester argument is
 * unused.
 */
using Dalledor;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
    public class PlateLocalizationPhaseFactory : IPhaseFactory<IPlateLocalizationPhase>
    {
        public PlateLocalizationPhaseFactory(IParametersProvider<PlateLocalizationAlgParameters> parametersProvider)
        {
            Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
            ParametersProvider = parametersProvider;
        }

        [NotNull] public IParametersProvider<PlateLocalizationAlgParameters> ParametersProvider { get; }

        public virtual IPlateLocalizationPhase CreatePhase(string requester)
        {
            return new PlateLocalizationAlg(ParametersProvider);
        }
    }
}

/*
 * Builds KnownPlatesAlgorithm instances that share one parameters provider and one known-plates
 * provider. Unlike the algorithm's own constructor, this factory requires both providers, so every
 * algorithm it creates can do lookups.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    public class KnownPlatesAlgorithmFactory
    {
        public KnownPlatesAlgorithmFactory(
            IParametersProvider<KnownPlatesAlgorithmParameters> parametersProvider,
            IKnownPlatesListProvider knownPlatesListProvider)
        {
            Argument.IsNotNull(parametersProvider, nameof(parametersProvider));
            Argument.IsNotNull(knownPlatesListProvider, nameof(knownPlatesListProvider));

            ParametersProvider = parametersProvider;
            KnownPlatesListProvider = knownPlatesListProvider;
        }


        [NotNull]
        public IParametersProvider<KnownPlatesAlgorithmParameters> ParametersProvider { get; }


        [NotNull]
        public IKnownPlatesListProvider KnownPlatesListProvider { get; }


        public KnownPlatesAlgorithm CreateAlgorithm()
        {
            // Each call returns a new instance that holds references to the same two providers.
            return new KnownPlatesAlgorithm(ParametersProvider, KnownPlatesListProvider);
        }
    }
}

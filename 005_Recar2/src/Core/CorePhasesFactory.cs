/*
 * Specializes the shared phases factory so that decision phases are built by
 * CoreDecisionPhaseFactory with a per-instance flag for converting plates to Cyrillic. The model,
 * stencil, OpenVINO, known-plate and modifier providers are passed to the base class, and the flag
 * is carried into clones.
 */
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Recar2.Algorithms;
using System;
using Recar2.ProcessUnit;

namespace Recar2.Core
{
    using IStencilWeightsProvider = Recar2.Algorithms.IStencilWeightsProvider;

    internal sealed class CorePhasesFactory : PPAPhasesFactory
    {
        /// <summary>
        /// Fixed at construction; read only by Clone and CreateDecisionPhaseFactory.
        /// </summary>
        private readonly bool _denormalizeToCyrillic;

        public IModifierDecisionProvider ModifierProvider => DecisionModifierProvider;

        /// <inheritdoc />
        public CompositeConfiguration Configuration => base.Configuration;

        public CorePhasesFactory(CompositeConfiguration configuration, bool denormalizeToCyrillic, IModelProvider modelProvider, IStencilWeightsProvider stencilWeightsProvider,
                                 IOpenVinoModelsProvider openVinoModelsProvider, KnownPlatesAlgorithm knownPlatesAlgorithm, IModifierDecisionProvider decisionModifierProvider = null)
            : base(configuration, modelProvider, stencilWeightsProvider, openVinoModelsProvider, knownPlatesAlgorithm, decisionModifierProvider)
        {
            _denormalizeToCyrillic = denormalizeToCyrillic;
        }

        #region IPhasesFactory Members

        /// <summary>
        /// Releases the decision builder held by the base class when it implements IDisposable; any
        /// other builder is left untouched.
        /// </summary>
        public void Deinit()
        {
            (DecisionBuilder as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Builds a factory for a new configuration that shares every provider and the Cyrillic
        /// flag with this one.
        /// </summary>
        public CorePhasesFactory Clone(CompositeConfiguration configuration)
        {
            return new CorePhasesFactory(configuration, _denormalizeToCyrillic, ModelProvider, StencilWeightsProvider, OpenVinoModelsProvider, KnownPlatesAlgorithm, DecisionModifierProvider);
        }
        #endregion

        protected override IPhaseFactory<IDecisionPhase> CreateDecisionPhaseFactory()
        {
            // The base class calls this override to obtain the decision phase factory, which is
            // where the Cyrillic flag takes effect.
            return new CoreDecisionPhaseFactory(Configuration.DecisionPhaseConfiguration, DecisionBuilder, ModelProvider, _denormalizeToCyrillic, KnownPlatesAlgorithm);
        }
    }
}

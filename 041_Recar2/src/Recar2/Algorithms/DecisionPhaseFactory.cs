/*
 * Creates decision phases that share the parameters provider, optional known-plates algorithm and
 * decision builder given to the constructor. Each CreatePhase call returns a new DecisionAlg
 * tagged with the requester.
 */
namespace Recar2.Algorithms
{
	using Dalledor;
	using Dalledor.AppServices;

	public class DecisionPhaseFactory : IPhaseFactory<IDecisionPhase>
	{
		public DecisionPhaseFactory(IParametersProvider<DecisionAlgParameters> parametersProvider,
			KnownPlatesAlgorithm knownPlatesAlgorithm = null,
			IModifierDecisionBuilder decisionBuilder = null)
		{
			Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

			ParametersProvider = parametersProvider;
			KnownPlatesAlgorithm = knownPlatesAlgorithm;
			DecisionBuilder = decisionBuilder;
		}

		[NotNull] public IParametersProvider<DecisionAlgParameters> ParametersProvider { get; }

		[NotNull] public IModifierDecisionBuilder DecisionBuilder { get; }

		/// <summary>
		/// This is protected, and CreatePhase is virtual, so a subclass can build a different phase
		/// from the same dependencies.
		/// </summary>
		[CanBeNull] protected KnownPlatesAlgorithm KnownPlatesAlgorithm { get; }

		public virtual IDecisionPhase CreatePhase(string requester)
		{
			return new DecisionAlg(ParametersProvider, requester, KnownPlatesAlgorithm, DecisionBuilder);
		}
	}
}

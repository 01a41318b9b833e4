/*
 * Creates ConvenientAlgorithm phases that share the three parameter providers passed in here; the
 * only thing that differs between them is the requester name. Each call returns a new instance
 * with its own empty converter caches.
 */
using Dalledor;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Providers are checked for null once here, and again in each ConvenientAlgorithm constructor.
	/// </summary>
	public class ConvenientAlgorithmFactory : IPhaseFactory<ConvenientAlgorithm>
	{
		[NotNull]
		public IParametersProvider<ConvenientAlgorithmParameters> ParametersProvider { get; }

		private readonly IParametersProvider<RecogStencilAlgParameters> _recogParametersProvider;
		private IParametersProvider<CompositeAlgorithmParameters> CompositeParametersProvider { get; }

		public ConvenientAlgorithmFactory(IParametersProvider<ConvenientAlgorithmParameters> parametersProvider, IParametersProvider<RecogStencilAlgParameters> recogParametersProvider, IParametersProvider<CompositeAlgorithmParameters> compositeParametersProvider)
		{
			Dalledor.Verify.Argument.IsNotNull(parametersProvider, "parametersProvider");
			Dalledor.Verify.Argument.IsNotNull(recogParametersProvider, "recogParametersProvider");
			Dalledor.Verify.Argument.IsNotNull(compositeParametersProvider, "compositeParametersProvider");
			
			ParametersProvider = parametersProvider;
			_recogParametersProvider = recogParametersProvider;
			CompositeParametersProvider = compositeParametersProvider;
		}

		/// <summary>
		/// The requester must not be null or whitespace. This is checked by the ConvenientAlgorithm
		/// constructor, not here.
		/// </summary>
		public virtual ConvenientAlgorithm CreatePhase(string requester)
		{
			return new ConvenientAlgorithm(ParametersProvider, _recogParametersProvider, CompositeParametersProvider, requester);
		}
	}
}

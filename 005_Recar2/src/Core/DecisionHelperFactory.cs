/*
 * Keeps a configuration and an optional known-plates list provider, and creates a new
 * DecisionHelper from them on each Create call, so every helper gets its own blocking queue while
 * they all share one configuration.
 */
using Dalledor;
using Dalledor.Verify;
using Recar2.Algorithms;

namespace Recar2.Core
{
	using IKnownPlatesListProvider = Recar2.Algorithms.IKnownPlatesListProvider;

	//=========================================================================
	internal sealed class DecisionHelperFactory
	{
		//---------------------------------------------------------------------
		private readonly DecisionHelperConfiguration _configuration;
		/// <summary>
		/// May be null; DecisionHelper then wraps a null provider whose KnownPlates stays null.
		/// </summary>
		private readonly IKnownPlatesListProvider _knownPlatesListProvider;

		//---------------------------------------------------------------------
		public DecisionHelperFactory(DecisionHelperConfiguration configuration, [CanBeNull] IKnownPlatesListProvider knownPlatesListProvider)
		{
			Argument.IsNotNull(configuration, nameof(configuration));
			_configuration = configuration;
			_knownPlatesListProvider = knownPlatesListProvider;
		}

		//---------------------------------------------------------------------
		public DecisionHelper Create() => new DecisionHelper(_configuration, _knownPlatesListProvider);
	}
}

namespace Recar2.Algorithms;

using Dalledor;
using Dalledor.Framework;

/// <summary>
/// Builds a new phases container for each requester, so the algorithms it creates do not share
/// phase instances.
/// </summary>
public class CompositeAlgorithmFactory
{
	[NotNull]
	private readonly PPAPhasesFactory _phasesFactory;

	/// <summary>
	/// Initializes a new instance of the <see cref="CompositeAlgorithmFactory"/> class.
	/// </summary>
	/// <param name="phasesFactory">The phases factory.</param>
	public CompositeAlgorithmFactory(PPAPhasesFactory phasesFactory)
	{
		Verify.Argument.IsNotNull(phasesFactory, nameof(phasesFactory));

		_phasesFactory = phasesFactory;
	}

	/// <summary>
	/// Creates the algorithm.
	/// </summary>
	/// <param name="requester">The requester.</param>
	/// <returns>
	/// Алгоритм.
	/// </returns>
	[NotNull]
	public CompositeAlgorithm CreateAlgorithm(string requester)
	{
		var phasesProvider = new PPAPhasesContainer(_phasesFactory, requester);
		return new CompositeAlgorithm(_phasesFactory.Configuration.CompositeAlgorithmConfiguration, phasesProvider, requester);
	}
}

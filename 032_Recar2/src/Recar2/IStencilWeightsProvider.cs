/*
 * Supplies stencil weights keyed by stencil data, which compares by Id.
 */
using System.Collections.Generic;

namespace Recar2
{
	public interface IStencilWeightsProvider
	{
		IReadOnlyDictionary<PlateStencilData, double> Weights { get; }
	}
}

/*
 * Exposes a read-only weight, as a double, for each stencil's data.
 */
using System.Collections.Generic;

namespace Recar2.Algorithms;


public interface IStencilWeightsProvider
	{
		IReadOnlyDictionary<PlateStencilData, double> Weights { get; }
	}

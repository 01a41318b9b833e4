/*
 * Mutable weight store; Weights returns the live dictionary, so later SetStencilWeight calls show
 * through it.
 */
using System.Collections.Generic;
using Dalledor.Verify;

namespace Recar2
{
	public class StencilWeightsProvider : IStencilWeightsProvider
	{
		private readonly Dictionary<PlateStencilData, double> _weights;

		public StencilWeightsProvider()
		{
			_weights = new Dictionary<PlateStencilData, double>();
		}

		public void SetStencilWeight(PlateStencilData plateStencilData, double weight)
		{
			Argument.IsNotNull(plateStencilData, "plateStencilData");
			// Weights must lie between 0 and 1; a stencil with an Id already stored overwrites the
			// old weight.
			Argument.IsInRange(0d, weight, 1d, "weight");

			_weights[plateStencilData] = weight;
		}

		public IReadOnlyDictionary<PlateStencilData, double> Weights
		{
			get
			{
				return _weights;
			}
		}
	}
}

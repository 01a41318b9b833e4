/*
 * Stores a weight in [0, 1] for each stencil data. Keys compare by stencil id, so setting a weight
 * again for any data with the same id replaces the earlier value. Weights exposes the live
 * dictionary read-only.
 */
using Dalledor.Verify;

namespace Recar2.Algorithms;

public class StencilWeightsProvider: IStencilWeightsProvider
{
    private readonly Dictionary<PlateStencilData, double> _weights;

    public StencilWeightsProvider()
    {
        _weights = new Dictionary<PlateStencilData, double>();
    }

    public void SetStencilWeight(PlateStencilData plateStencilData, double weight)
    {
        Argument.IsNotNull(plateStencilData, nameof(plateStencilData));
        Argument.IsInRange(0d, weight, 1d, nameof(weight));

        _weights[plateStencilData] = weight;
    }

    public IReadOnlyDictionary<PlateStencilData, double> Weights => _weights;
}

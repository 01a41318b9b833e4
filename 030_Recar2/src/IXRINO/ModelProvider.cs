/*
 * Holds the symbol models and the noise model given to the constructor and serves them through
 * IModelProvider; null arguments are rejected.
 */
namespace Recar2.IXRINO
{
    using System.Linq;
    using Dalledor;
    using Dalledor.Modeling;
    using Dalledor.Verify;

    public sealed class ModelProvider : IModelProvider
    {
        public System.Collections.Generic.IEnumerable<Recar2.Models.Model> PlateModels { get; }

        public Model NoiseModelData { get; }

        public ModelProvider(System.Collections.Generic.IEnumerable<Recar2.Models.Model> symbolModels, Model noiseModelData)
        {
            Argument.IsNotNull(symbolModels, "symbolModels");
            Argument.IsNotNull(noiseModelData, "noiseModelData");

            // Null models are dropped, and ToArray takes a snapshot, so later changes to the
            // source sequence do not show up in PlateModels.
            PlateModels = symbolModels.Where(m => m != null).ToArray();
            NoiseModelData = noiseModelData;
        }
    }
}

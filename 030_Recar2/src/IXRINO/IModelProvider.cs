/*
 * Exposes the plate models as a sequence, along with a single noise model.
 */
using System.Collections.Generic;
using Dalledor;
using Dalledor.Modeling;
using Recar2.Models;

namespace Recar2.IXRINO
{
  public interface IModelProvider
  {
    IEnumerable<Recar2.Models.Model> PlateModels { get; }
    Dalledor.Modeling.Model NoiseModelData { get; }
  }
}

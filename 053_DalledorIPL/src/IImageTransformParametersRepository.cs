/*
 * Groups parameter descriptors into spatial, affine and color transform lists and looks up a
 * descriptor by name within each group. Each lookup method returns the descriptor itself with no
 * separate success flag, so callers must handle whatever an implementation returns when a name is
 * not found.
 */
using System.Collections.Generic;

namespace Dalledor.IPL;

public interface IImageTransformParametersRepository
{
    IReadOnlyList<ITransformParametersDescriptor<ISpatialImageTransform>> SpatialTransforms { get; }

    IReadOnlyList<ITransformParametersDescriptor<IAffineImageTransform>> AffineTransforms { get; }

    IReadOnlyList<ITransformParametersDescriptor<IColorImageTransform>> ColorTransforms { get; }

    ITransformParametersDescriptor<ISpatialImageTransform> TryFindSpatialParametersDescriptor(string name);

    ITransformParametersDescriptor<IAffineImageTransform> TryFindAffineParametersDescriptor(string name);

    ITransformParametersDescriptor<IColorImageTransform> TryFindColorParametersDescriptor(string name);
}

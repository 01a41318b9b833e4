/*
 * Chains coordinate transformers so points pass forward through each in list order and back
 * through them in reverse. Create collapses null, empty and single-item lists, so a composite only
 * ever wraps two or more transformers.
 */
using System.Collections.Generic;
using Dalledor.Primitives;

namespace Dalledor.IPL;

public sealed class CompositeCoordTransformer: ICoordTransformer
{
    public static ICoordTransformer Create(IReadOnlyList<ICoordTransformer> transformers)
    {
        if (transformers is null || transformers.Count == 0) { return IdentityCoordTransformer.Instance; }
        if (transformers.Count == 1) { return transformers[0]; }
        return new CompositeCoordTransformer(transformers);
    }

    private readonly IReadOnlyList<ICoordTransformer> _transformers;

    private CompositeCoordTransformer(IReadOnlyList<ICoordTransformer> transformers)
    {
        Verify.Argument.IsNotNull(transformers, nameof(transformers));
        _transformers = transformers;
    }

    public PointF OriginalToTransformed(PointF point)
    {
        for (int i = 0; i < _transformers.Count; i++)
        {
            point = _transformers[i].OriginalToTransformed(point);
        }
        return point;
    }

    public PointF TransformedToOriginal(PointF point)
    {
        // Reverse order undoes the forward chain: for [A, B] the forward pass gives B(A(p)), so
        // the backward pass applies B first, then A.
        for (int i = _transformers.Count - 1; i >= 0; i--)
        {
            point = _transformers[i].TransformedToOriginal(point);
        }
        return point;
    }
}

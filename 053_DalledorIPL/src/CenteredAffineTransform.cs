/*
 * Abstract base that stores a center point for affine transforms as two value specifications, each
 * checked for null by the constructor.
 */
using System;

namespace Dalledor.IPL;

public abstract class CenteredAffineTransform
{
    protected CenteredAffineTransform(
        ITransformValueSpecification<Single> cx,
        ITransformValueSpecification<Single> cy)
    {
        Verify.Argument.IsNotNull(cx, nameof(cx));
        Verify.Argument.IsNotNull(cy, nameof(cy));

        CenterX = cx;
        CenterY = cy;
    }


    public ITransformValueSpecification<Single> CenterX { get; }

    public ITransformValueSpecification<Single> CenterY { get; }

}

/*
 * Moves the edges of the image bounds by offsets that value specifications compute at run time.
 * Prepare copies the context's current bounds into a local and first re-centers them at the
 * original input size when Origin is Source. It then shifts each edge through ApplyBounds and
 * pushes a new transform onto the context only if the result differs. The pushed step keeps
 * coordinates unchanged and its map modifier does nothing, so it changes only the output
 * rectangle.
 */
using System;
using Dalledor.Primitives;

namespace Dalledor.IPL;

public class BoundsImageTransform : ISpatialImageTransform
{
    public BoundsImageTransform(
        BoundsTransformOrigin origin,
        ITransformValueSpecification<Single> dx1,
        ITransformValueSpecification<Single> dx2,
        ITransformValueSpecification<Single> dy1,
        ITransformValueSpecification<Single> dy2)
    {
        Verify.Argument.IsNotNull(dx1, nameof(dx1));
        Verify.Argument.IsNotNull(dx2, nameof(dx2));
        Verify.Argument.IsNotNull(dx1, nameof(dx1));
        Verify.Argument.IsNotNull(dy2, nameof(dy2));

        Origin = origin;
        DX1 = dx1;
        DX2 = dx2;
        DY1 = dy1;
        DY2 = dy2;
    }


    public BoundsTransformOrigin Origin { get; }

    public ITransformValueSpecification<Single> DX1 { get; }
    public ITransformValueSpecification<Single> DX2 { get; }

    public ITransformValueSpecification<Single> DY1 { get; }
    public ITransformValueSpecification<Single> DY2 { get; }


    /// <summary>
    /// Keeps the rectangle's center and swaps in the new size; e.g. X 10, Width 100 and a new width
    /// of 80 give X = 10 + (100 - 80) / 2 = 20.
    /// </summary>
    private static void Resize(ref TransformedImageBounds bounds, Size size)
    {
        bounds = new TransformedImageBounds(
            bounds.X + (bounds.Width - size.Width) / 2f,
            bounds.Y + (bounds.Height - size.Height) / 2f,
            size.Width, size.Height);
    }

    private void ApplyBounds(ref TransformedImageBounds bounds, BoundsTransformContext context)
    {
        var dx1 = DX1.GetValue(context);
        var dx2 = DX2.GetValue(context);

        var dy1 = DY1.GetValue(context);
        var dy2 = DY2.GetValue(context);


        // All-zero offsets leave the bounds as they were, so Prepare sees no change from this
        // step.
        if(dx1 != 0 || dx2 != 0 || dy1 != 0 || dy2 != 0)
        {
            // Right and bottom are inclusive pixel edges, hence the -1 here and the +1 in the
            // size; e.g. X 0, Width 100, dx1 10, dx2 -10 give left 10, right 89 and width 80.
            var left = bounds.X + dx1;
            var rigth = bounds.X + bounds.Width - 1 + dx2;

            var top = bounds.Y + dy1;
            var bottom = bounds.Y + bounds.Height - 1 + dy2;


            // Crossed edges collapse to a single pixel instead of producing a negative size.
            if(rigth < left)
            {
                rigth = left;
            }

            if(bottom < top)
            {
                bottom = top;
            }


            // After the clamp the size is at least 1, so adding 0.5 before the cast rounds it to
            // the nearest whole pixel.
            bounds = new TransformedImageBounds(left, top,
                (int)(rigth - left + 1 + 0.5f), (int)(bottom - top + 1 + 0.5f));   
        }
    }


    public void Prepare(SpatialTransformContext context)
    {
        Verify.Argument.IsNotNull(context);


        var bounds = context.Bounds;


        if(Origin == BoundsTransformOrigin.Source)
        {
            BoundsImageTransform.Resize(ref bounds, context.OriginalInputSize);
        }


        ApplyBounds(ref bounds, context.BoundsTransformContext);


        // Unchanged bounds push nothing, so a step with no effect adds no entry to the context.
        if(context.Bounds != bounds)
        {
            context.PushTransform(bounds, IdentityCoordTransformer.Instance,
                new TransformedImageMapModifierImpl(context));
        }
    }


    private sealed class TransformedImageMapModifierImpl : TransformedImageMapModifier
    {
        public TransformedImageMapModifierImpl(SpatialTransformContext context)
            : base(context)
        {
        }


        protected override void Modify(TransformedImageMap map)
        {
            // do nothing
        }
    }
}

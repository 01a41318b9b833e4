/*
 * Pairs a forward and an inverse PerspectiveTransformDefinition, both required non-null, so single
 * points map both ways. OriginalToTransformed uses the forward one and TransformedToOriginal the
 * inverse, each called with 0, 0 as its last arguments.
 */
using Dalledor.Primitives;

namespace Dalledor.IPL
{
	internal sealed class PerspectiveCoordTransformer : ICoordTransformer
	{
		private readonly PerspectiveTransformDefinition _normal;
		private readonly PerspectiveTransformDefinition _inverse;

		public PerspectiveCoordTransformer(PerspectiveTransformDefinition normal, PerspectiveTransformDefinition inverse)
		{
			Verify.Argument.IsNotNull(normal, nameof(normal));
			Verify.Argument.IsNotNull(inverse, nameof(inverse));

			_normal = normal;
			_inverse = inverse;
		}

		public PointF OriginalToTransformed(PointF point)
		{
			return _normal.Transform(point, 0, 0);
		}

		public PointF TransformedToOriginal(PointF point)
		{
			return _inverse.Transform(point, 0, 0);
		}
	}
}

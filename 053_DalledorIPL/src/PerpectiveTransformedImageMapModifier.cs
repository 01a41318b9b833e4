/*
 * Passes a pointer to each of the Width·Height entries of a TransformedImageMap, in row-major
 * order, to one PerspectiveTransformDefinition's Transform. HorizontalPerspectiveTransform builds
 * it with the inverse definition, the same one PerspectiveCoordTransformer uses for
 * TransformedToOriginal.
 */
namespace Dalledor.IPL
{
	internal sealed class PerpectiveTransformedImageMapModifier : TransformedImageMapModifier
	{
		public PerpectiveTransformedImageMapModifier(SpatialTransformContext context, PerspectiveTransformDefinition definition)
			: base(context)
		{
			Definition = definition;
		}

		private PerspectiveTransformDefinition Definition { get; }

		protected override unsafe void Modify(TransformedImageMap map)
		{
			PerspectiveTransformDefinition definition = Definition;

			fixed (Dalledor.Primitives.PointF* p = map.Data)
			{
				Dalledor.Primitives.PointF* pp = p;
				Dalledor.Primitives.PointF* ppEnd = p + map.Bounds.Width * map.Bounds.Height;
				while (pp != ppEnd)
					definition.Transform(pp++, 0, 0);
			}
		}
	}
}

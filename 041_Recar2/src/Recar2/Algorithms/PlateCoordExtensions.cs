/*
 * Projects a stencil's plate rectangle into image coordinates. An affine transform is fitted from
 * the stencil's symbol boxes to the recognized symbols' bounds, in matching order, and applied to
 * the plate corners.
 */
namespace Recar2.Algorithms
{
	using System.Linq;
	using System.Runtime.CompilerServices;
	using Dalledor.IPL.Algorithms;
	using Dalledor.Primitives;

	internal static class PlateCoordExtensions
	{
		public static Point[] CalculatePlateRegion(this PlateStencil stencil, Symbol[] symbols)
		{
			var transformer = new AffinityTransformer(stencil.Symbols.Select(s => s.Bounded).ToArray(), symbols.Select(s => s.Bounds).ToArray());
			return transformer.Transform(stencil.Plate.ToPoints());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private static PointF[] ToPoints(this StencilPlate plate)
		{
			// Corners in order: top-left, top-right, bottom-right, bottom-left.
			return new[]
			{
				new PointF((float)plate.Left,  (float)plate.Top),
				new PointF((float)plate.Right, (float)plate.Top),
				new PointF((float)plate.Right, (float)plate.Bottom),
				new PointF((float)plate.Left,  (float)plate.Bottom)
			};
		}
	}
}

/*
 * Checks that a transform fitted from three point pairs related by a shift of (2, 3) maps a
 * further point the same way.
 */
using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;
using Dalledor.Geometry.TransformCS;
using Xunit;

namespace Recar2.Tests.DalledorGeometry
{
	public class LinearTransformTests
	{
		[Fact]
		public void TransformInOneSpaceBuiltFromPointPairsMapsThem()
		{
			// Three point pairs in 2D related by a move of (2, 3).
			var from = new DecartNDCoordinateSystem(2);
			var to = new DecartNDCoordinateSystem(2);
			var initial = new IPointNd[] { from.CreatePoint(new[] { 0.0, 0.0 }), from.CreatePoint(new[] { 1.0, 0.0 }), from.CreatePoint(new[] { 0.0, 1.0 }) };
			var final = new IPointNd[] { to.CreatePoint(new[] { 2.0, 3.0 }), to.CreatePoint(new[] { 3.0, 3.0 }), to.CreatePoint(new[] { 2.0, 4.0 }) };

			var transform = new LinearTransformInOneSpase(from, initial, to, final);

			var point = transform.Transform(from.CreatePoint(new[] { 1.0, 1.0 }));
			// (1, 1) shifted by (2, 3) gives (3, 4), and the checks compare to 9 decimal places.
			Assert.Equal(3.0, point[0], 9);
			Assert.Equal(4.0, point[1], 9);
		}
	}
}

using Dalledor.Geometry;
using Dalledor.Geometry.CoordinateSystem;
using Dalledor.Geometry.ND;
using Xunit;

namespace Recar2.Tests.DalledorGeometry
{
	public class HyperPlaneTests
	{
		[Fact]
		public void PlaneContainsOnlyPointsWhoseOffsetIsNormalToIt()
		{
			// The line through (1, 0) with normal (0, 1) in a 2D Cartesian system.
			var cs = new DecartNDCoordinateSystem(2);
			var plane = new HyperPlaneND(cs.CreatePoint(new[] { 1.0, 0.0 }), cs.CreateVector(new[] { 0.0, 1.0 }));

			Assert.True(plane.IsContainse(cs.CreatePoint(new[] { 5.0, 0.0 })));
			Assert.False(plane.IsContainse(cs.CreatePoint(new[] { 5.0, 1.0 })));
		}

		[Fact]
		public void PlaneContainsAPointWithDecimalCoordinatesLyingOnIt()
		{
			// The plane x + y + z = 0; the point (0.1, 0.6, -0.7) lies on it.
			var cs = new Decart3DCoordinateSystem();
			var plane = new Plane(cs.CreatePoint3D(0, 0, 0), cs.CreateVector3D(1, 1, 1));

			Assert.True(plane.IsContainse(cs.CreatePoint3D(0.1, 0.6, -0.7)));
			Assert.False(plane.IsContainse(cs.CreatePoint3D(0.1, 0.6, 0.3)));

			// The same plane in the N-dimensional classes.
			var nd = new DecartNDCoordinateSystem(3);
			var origin = nd.CreatePoint(new[] { 0.0, 0.0, 0.0 });
			var normal = nd.CreateVector(new[] { 1.0, 1.0, 1.0 });
			var onIt = nd.CreatePoint(new[] { 0.1, 0.2, -0.3 });
			Assert.True(new HyperPlaneND(origin, normal).IsContainse(onIt));
			Assert.True(new HyperPlaneNd(origin, normal).IsContainse(onIt));
		}
	}
}

/*
 * Checks that PointSphereIndexer returns the values added under an angle, and an empty array for
 * an angle whose sector holds none.
 */
using Dalledor.Geometry;
using Dalledor.Geometry.Algorithms;
using Xunit;

namespace Recar2.Tests.DalledorGeometry
{
	public class PointSphereIndexerTests
	{
		[Fact]
		public void AnAngleWhoseSectorHasNoPointsGivesAnEmptyArray()
		{
			var indexer = new PointSphereIndexer(new Surface());
			indexer.Add(1.0, 7);

			Assert.Equal(new[] { 7 }, indexer[1.0]);
			Assert.Empty(indexer[2.0]);
		}
	}
}

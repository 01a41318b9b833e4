/*
 * Exercises the AlgLineF and AlgVector2F geometry: whether two segments cross and where, the
 * nearest point on a segment and the distance to it, and the rotation of a vector. It also reads a
 * vertex table from a text file through Utility.VertexFromFile. The file test writes a temporary
 * file and deletes it in a finally block, so the file is removed even when an assertion fails.
 */
using System.IO;
using Dalledor.Math.Geometry;
using Dalledor.Math.Primitives;
using Xunit;

namespace Recar2.Tests.DalledorGeometry
{
	public class SegmentMathTests
	{
		/// <summary>
		/// Both segments pass through (5, 5), the middle of the vertical segment at x = 5. The
		/// sloped one runs from (0, 2) to (10, 8), so at x = 5 it has y = 2 + 6/2 = 5.
		/// </summary>
		[Theory]
		[InlineData(0f, 5f, 10f, 5f)]
		[InlineData(0f, 2f, 10f, 8f)]
		public void SegmentsCrossingAVerticalSegmentAreFound(float x1, float y1, float x2, float y2)
		{
			var vertical = new AlgLineF(5, 0, 5, 10);
			var other = new AlgLineF(x1, y1, x2, y2);

			Assert.True(vertical.CrossingWith(other));
			CrossPointResult cross = vertical.GetCrossPoint(other);
			Assert.True(cross.hasCross);
			Assert.Equal(5f, cross.crossPoint.X, 3);
			Assert.Equal(5f, cross.crossPoint.Y, 3);
		}

		[Fact]
		public void PointsBesideASegmentMeasureToItsNearestPoint()
		{
			var segment = new AlgLineF(0, 0, 2, 0);

			// The foot (1, 0) lies inside the segment; beyond its end the nearer endpoint counts.
			AlgVector2F foot = segment.NearestPointOnLineSegment(new AlgVector2F(1, 3));
			Assert.Equal(1f, foot.X, 3);
			Assert.Equal(0f, foot.Y, 3);
			// (5, 4) lies beyond the end (2, 0), so the distance is measured to that endpoint:
			// sqrt(3² + 4²) = 5.
			Assert.Equal(5f, segment.ShortestDistanceToLineSegment(new AlgVector2F(5, 4)), 3);
		}

		[Fact]
		public void RotationTurnsPointsWithoutMirroringThem()
		{
			AlgVector2F same = new AlgVector2F(3, 4).Rotate(0);
			Assert.Equal(3f, same.X, 3);
			Assert.Equal(4f, same.Y, 3);

			// In axes turned by a quarter turn, the point (1, 0) lies at (0, -1).
			AlgVector2F turned = new AlgVector2F(1, 0).Rotate((float)(System.Math.PI / 2));
			Assert.Equal(0f, turned.X, 3);
			Assert.Equal(-1f, turned.Y, 3);
		}

		[Fact]
		public void VertexFileKeepsFractionalCoordinates()
		{
			string path = Path.GetTempFileName();
			try
			{
				// Fields are separated by runs of spaces, and the second line uses a comma as its
				// decimal mark; the assertions expect 3.5 from it, so both decimal marks must
				// parse.
				File.WriteAllLines(path, new[] { "1.5  -2.25  0.5", "3,5 4 0" });

				var vertices = Dalledor.Geometry.Utility.VertexFromFile(path);

				Assert.Equal(1.5, vertices[0, 0]);
				Assert.Equal(-2.25, vertices[0, 1]);
				Assert.Equal(0.5, vertices[0, 2]);
				Assert.Equal(3.5, vertices[1, 0]);
			}
			finally
			{
				File.Delete(path);
			}
		}
	}
}

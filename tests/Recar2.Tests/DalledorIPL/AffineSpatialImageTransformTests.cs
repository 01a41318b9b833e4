using Dalledor.IPL;
using Dalledor.Primitives;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	public class AffineSpatialImageTransformTests
	{
		// Rotates a 4x2 frame a quarter turn clockwise: (x, y) -> (1 - y, x).
		private static readonly Matrix3x3 QuarterTurn = new Matrix3x3(0, -1, 1, 1, 0, 0, 0, 0, 1);

		[Fact]
		public void RotatedFrameMapsEachTargetPixelToItsSourcePixel()
		{
			// As ImageTransformer.ConfigureSpatialTransformer joins it: prepare the context, then
			// build the map that the spatial transformer samples the source through.
			var context = new SpatialTransformContext(new Size(4, 2), new Size(0, 0));
			AffineSpatialImageTransform.FromMatrix(QuarterTurn).Prepare(context);

			Assert.Equal(new TransformedImageBounds(0, 0, 2, 4), context.Bounds);

			TransformedImageMap map = null;
			context.CreateOrModifyTransformedImageMap(ref map);

			Assert.NotNull(map);
			Assert.Equal(new PointF(0, 1), map[0, 0]);
			Assert.Equal(new PointF(0, 0), map[1, 0]);
			Assert.Equal(new PointF(3, 1), map[0, 3]);
			Assert.Equal(new PointF(3, 0), map[1, 3]);

			// The coordinate mapper carries a plate position found on the frame both ways.
			ICoordTransformer coords = context.GetCoordTransformer();
			Assert.Equal(new PointF(1, 3), coords.OriginalToTransformed(new PointF(3, 0)));
			Assert.Equal(new PointF(3, 0), coords.TransformedToOriginal(new PointF(1, 3)));
		}

		[Fact]
		public void SingularMatrixIsAnInvalidConfiguration()
		{
			var context = new SpatialTransformContext(new Size(4, 2), new Size(0, 0));
			var flatten = AffineSpatialImageTransform.FromMatrix(new Matrix3x3(1, 1, 0, 1, 1, 0, 0, 0, 1));

			Assert.Throws<InvalidTransformConfigurationException>(() => flatten.Prepare(context));
		}
	}
}

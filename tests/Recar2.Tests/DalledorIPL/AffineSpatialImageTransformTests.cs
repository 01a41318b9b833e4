using Dalledor.Imaging;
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
		public void RotatesAFrameAQuarterTurn()
		{
			// As ImageTransformer.ConfigureSpatialTransformer joins it: prepare the context, build
			// the map, configure the spatial transformer with it, then transform the frame.
			var context = new SpatialTransformContext(new Size(4, 2), new Size(0, 0));
			AffineSpatialImageTransform.FromMatrix(QuarterTurn).Prepare(context);

			Assert.Equal(new TransformedImageBounds(0, 0, 2, 4), context.Bounds);

			TransformedImageMap map = null;
			context.CreateOrModifyTransformedImageMap(ref map);
			var transformer = new SpatialImageTransformer();
			transformer.Configure(map, ImageDataFormat.Y8);

			var frame = new Matrix(4, 2, new byte[] { 10, 20, 30, 40, 50, 60, 70, 80 });
			var rotated = new Matrix();
			transformer.Transform(frame, rotated);

			Assert.Equal(new Size(2, 4), rotated.Size);
			for (int y = 0; y < 4; y++)
			{
				for (int x = 0; x < 2; x++)
				{
					// Target (x, y) shows source (y, 1 - x).
					Assert.Equal(frame.Data[(1 - x) * frame.Stride + y], rotated.Data[y * rotated.Stride + x]);
				}
			}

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

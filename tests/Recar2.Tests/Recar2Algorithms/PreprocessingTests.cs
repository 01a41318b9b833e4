using Dalledor.Imaging;
using Dalledor.Primitives;
using Recar2.Algorithms;
using Scale = Recar2.Algorithms.Preprocessing.Scale;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
	public class PreprocessingTests
	{
		[Fact]
		public void ZoneFoundOnScaledAreaMapsBackToTheFrame()
		{
			// A 200x100 frame whose area (40, 20, 100, 50) was processed at half size (50x25):
			// a plate zone found there is mapped back to frame coordinates.
			var frame = new Matrix(200, 100);
			var processed = new Matrix(50, 25);
			var pack = new MatrixPack(frame, processed, new Rectangle(40, 20, 100, 50), new Scale(0.5, 0.5));

			var zone = pack.GetOriginal(new Rectangle(10, 5, 20, 10));

			Assert.Equal(new Rectangle(60, 30, 40, 20), zone);
			Assert.Same(frame, pack.OriginalMatrix);
		}

		[Fact]
		public void UnprocessedFrameKeepsItsCoordinates()
		{
			var frame = new Matrix(64, 48);
			var pack = new MatrixPack(frame);

			Assert.Equal(new Rectangle(3, 4, 10, 6), pack.GetOriginal(new Rectangle(3, 4, 10, 6)));
		}
	}
}

using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.IPL.Algorithms;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	public class ImageAlgorithmsTests
	{
		[Fact]
		public void MaskedGradientFollowsTheMaskOfItsOwnRow()
		{
			// A vertical edge in every row; the plate search's mask selects only the middle row.
			var matrix = new Matrix(4, 3, new byte[] { 0, 0, 100, 100, 0, 0, 100, 100, 0, 0, 100, 100 });
			var mask = new Dalledor.IPL.Primitives.BinaryMatrix(4, 3,
				new[] { false, false, false, false, true, true, true, true, false, false, false, false });
			var gradient = new short[12];

			Dalledor.IPL.Algorithms.Gradient.Horizontal(matrix, mask, gradient);

			Assert.Equal(400, gradient[5]);
			Assert.Equal(400, gradient[6]);
		}

		[Fact]
		public void GammaCorrectionKeepsTheBrightestPixelBright()
		{
			var matrix = new Matrix(2, 1, new byte[] { 0, 200 });

			Enhancement.GammaCorrection(matrix, 1.0);

			Assert.Equal(new byte[] { 0, 255 }, matrix.Data);
		}

		[Fact]
		public void SharpeningSaturatesInsteadOfWrapping()
		{
			var matrix = new Matrix(3, 3, new byte[] { 100, 100, 100, 100, 200, 100, 100, 100, 100 });
			var sharpen = new Filter(3, 3, new double[] { 0, -1, 0, -1, 5, -1, 0, -1, 0 });

			Filtering.Convolution(matrix, sharpen, Filtering.BorderOptions.Zero, Filtering.ShapeOptions.Same);

			Assert.Equal(255, matrix[1, 1]);
		}

		[Fact]
		public void SymmetricBorderFillsTheCorners()
		{
			// The filter takes the pixel up and to the left, which for the corner is padding.
			var matrix = new Matrix(3, 3, new byte[] { 100, 100, 100, 100, 100, 100, 100, 100, 100 });
			var upLeft = new Filter(3, 3, new double[] { 1, 0, 0, 0, 0, 0, 0, 0, 0 });

			Filtering.Convolution(matrix, upLeft, Filtering.BorderOptions.Symmetric, Filtering.ShapeOptions.Same);

			Assert.Equal(100, matrix[0, 0]);
		}

		[Fact]
		public void AffineStepsComposeInTheOrderGiven()
		{
			// Scale first, then translate: the stored inverse is S * T, so the offset is halved.
			var affine = AffineMatrix.Translate(AffineMatrix.Scale(2, 2), 1, 0);

			Assert.Equal(new double[] { 0.5, 0, -0.5, 0, 0.5, 0, 0, 0, 1 }, affine.Data);
		}

		[Fact]
		public void LabellingGivesEachOf300ComponentsItsOwnLabel()
		{
			// One row of 300 single pixels, each separated from the next by a gap.
			var data = new bool[600];
			for (int i = 0; i < data.Length; i += 2)
			{
				data[i] = true;
			}

			var labels = Binary.LMLabel(new BinaryMatrix(600, 1, data), Binary.Connectivity.X4);

			Assert.Equal(256, labels.Data[510]);
			Assert.Equal(300, labels.Data[598]);
		}
	}
}

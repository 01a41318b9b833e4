/*
 * Tests CorrectDistortionAlg and its provider on a 4x3 grey frame. It covers cropping, offsetting
 * and scaling, and the rebuilding of the cached transform after a configuration change. It also
 * chains stages through CompositeVideoFrameProcessor, applies a hand-built TransformData with
 * MatrixSpatialTransformer, and round-trips the setup panel and the defaults. Pixels copies a
 * matrix row by row without the stride padding, so outputs compare as plain arrays whatever their
 * stride.
 */
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.IPL.Settings;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	public class CorrectDistortionTests
	{
		/// <summary>
		/// The rows are 10 20 30 40, 50 60 70 80 and 90 100 110 120.
		/// </summary>
		private static Matrix Frame() => new Matrix(4, 3, new byte[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 });

		private static byte[] Pixels(Matrix m)
		{
			var pixels = new byte[m.Width * m.Height];
			for (int y = 0; y < m.Height; y++)
				for (int x = 0; x < m.Width; x++)
					pixels[y * m.Width + x] = m.Data[y * m.Stride + x];
			return pixels;
		}

		[Fact]
		public void ChainCropsThenShiftsAFrame()
		{
			// The first stage cuts the top row and left column, the second moves the rest one
			// pixel right; the composite hands the cropped frame on through its own buffer.
			var crop = new CorrectDistortionAlgProvider();
			crop.Configuration.IsActive = true;
			crop.Configuration.CutLeft = 1;
			crop.Configuration.CutTop = 1;
			var shift = new CorrectDistortionAlgProvider();
			shift.Configuration.IsActive = true;
			shift.Configuration.OffsetX = 1;
			var chain = new CompositeVideoFrameProcessor(new IVideoProcessAlgProvider[] { crop, shift });

			var output = new Matrix();
			Assert.True(chain.Process(Frame(), output));

			Assert.Equal(3, output.Width);
			Assert.Equal(2, output.Height);
			// Cropping leaves 60 70 80 and 100 110 120; shifting right by one fills the first
			// column with 0 and pushes 80 and 120 off the right edge.
			Assert.Equal(new byte[] { 0, 60, 70, 0, 100, 110 }, Pixels(output));
		}

		[Fact]
		public void AChangedOffsetRebuildsTheTransform()
		{
			var alg = new CorrectDistortionAlg();
			alg.Configuration.IsActive = true;
			alg.Configuration.OffsetX = 1;
			// The first call builds and caches the transform for OffsetX 1.
			alg.Process(Frame(), new Matrix());

			// Same configuration object, same frame size: only its version tells the cache to go.
			alg.Configuration.OffsetX = 2;
			var output = new Matrix();
			Assert.True(alg.Process(Frame(), output));

			// With an offset of 2, each row starts with two zeros followed by its first two source
			// pixels, for example 0 0 10 20.
			Assert.Equal(new byte[] { 0, 0, 10, 20, 0, 0, 50, 60, 0, 0, 90, 100 }, Pixels(output));
		}

		[Fact]
		public void ZeroScaleOnOneAxisLeavesThatAxisUnscaled()
		{
			var expected = new Matrix();
			// This reference keeps ScaleX at its default, and the output with ScaleX 0 must match
			// it.
			var unscaledX = new CorrectDistortionAlg();
			unscaledX.Configuration.IsActive = true;
			unscaledX.Configuration.ScaleY = 2;
			unscaledX.Process(Frame(), expected);

			var alg = new CorrectDistortionAlg();
			alg.Configuration.IsActive = true;
			alg.Configuration.ScaleX = 0;
			alg.Configuration.ScaleY = 2;
			var output = new Matrix();
			Assert.True(alg.Process(Frame(), output));

			Assert.Equal(Pixels(expected), Pixels(output));
		}

		[Fact]
		public void EveryPixelTakenFromTheCornerIsWritten()
		{
			// Every output pixel reads the bottom-right source pixel.
			var transform = new TransformData(4, 3);
			for (int y = 0; y < 3; y++)
				for (int x = 0; x < 4; x++)
					transform[x, y] = new TransformData.Point(3, 2);
			var transformer = new MatrixSpatialTransformer();
			transformer.ApplyTransform(transform);

			var output = new Matrix();
			transformer.Process(Frame(), output);

			// All twelve outputs equal 120, the source pixel at (3, 2), including those in the
			// last row and column.
			Assert.Equal(new byte[] { 120, 120, 120, 120, 120, 120, 120, 120, 120, 120, 120, 120 }, Pixels(output));
		}

		[Fact]
		public void PanelLoadsASizeAboveItsFieldRange()
		{
			// A Full HD resize is above the resize fields' range of 1000.
			var alg = new CorrectDistortionAlg();
			alg.Configuration.ResizeWidth = 1920;
			alg.Configuration.ResizeHeight = 1080;
			alg.Configuration.CutBottom = 5;
			using var panel = new CorrectDistortionSetupControl(alg, null);

			// UpdateControl loads the configuration into the panel's fields, and Apply writes it
			// back. CutBottom surviving this round trip shows that the out-of-range sizes didn't
			// stop the load.
			panel.UpdateControl();
			panel.Apply();

			Assert.Equal(5, alg.Configuration.CutBottom);
		}

		[Fact]
		public void DefaultsClearTheCorrection()
		{
			var configuration = new CorrectDistortionAlgConfiguration();
			configuration.Angle = 5;
			configuration.OffsetX = 3;
			configuration.CutTop = 2;

			configuration.SetDefaults();

			Assert.Equal(0, configuration.Angle);
			Assert.Equal(0, configuration.OffsetX);
			Assert.Equal(0, configuration.CutTop);
		}

		[Fact]
		public void EarlierResultIsKeptWhenTheLastStageDeclines()
		{
			var crop = new CorrectDistortionAlgProvider();
			crop.Configuration.IsActive = true;
			crop.Configuration.CutRight = 2;
			var idle = new CorrectDistortionAlgProvider();
			// The second provider is never activated, so it declines, and the chain must keep the
			// crop result: the first two columns of each row.
			var chain = new CompositeVideoFrameProcessor(new IVideoProcessAlgProvider[] { crop, idle });

			var output = new Matrix();
			Assert.True(chain.Process(Frame(), output));

			Assert.Equal(new byte[] { 10, 20, 50, 60, 90, 100 }, Pixels(output));
		}
	}
}

using System;
using System.Linq;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL;
using Dalledor.Primitives;
using Xunit;

namespace Recar2.Tests.Recar2ImageCore
{
	// Behind the licence check: the plate image that VideoCore hands a NumberRecognized subscriber
	// (DecisionContext.PlateImageData, saved by the COM API's RecarSolution), cut from the frame
	// with the enhancer and inflater VideoCore makes.
	public class PlateImageTests
	{
		[Fact]
		public void ThePlateImageIsCutFromTheFrameAtThePlateBounds()
		{
			var data = Enumerable.Repeat((byte)128, 640 * 480).ToArray();
			for (int y = 300; y < 320; y++)
				for (int x = 250; x < 370; x++)
					data[y * 640 + x] = (byte)((x / 4) % 2 == 0 ? 20 : 235);

			var enhancer = new PlateImageEnhancer(ParametersSource.Create(PlateImageEnhancerParameters.Defaults));
			var inflater = new PlateBoundsInflater(ParametersSource.Create(PlateBoundsInflaterParameters.Defaults));
			var corners = new[] { new Point(250, 300), new Point(370, 300), new Point(370, 320), new Point(250, 320) };

			using (var frame = new Matrix(640, 480, data).LockData())
			using (var source = Reference.FromInstance(frame))
			using (var plate = new Reference<ImageData>())
			{
				Assert.True(PlateImageHelper.TryGetPlateImageData(source, corners, enhancer, inflater, plate));

				Assert.Equal(120, plate.Value.Width);
				Assert.Equal(20, plate.Value.Height);
				// The strokes are kept: dark where the frame is dark, light where it is light.
				var pixels = new Matrix(plate.Value);
				Assert.True(pixels.GetPixel(0, 0) < 100 && pixels.GetPixel(4, 0) > 150);
			}
		}
	}
}

using System.Linq;
using Dalledor.AppServices;
using Dalledor.Imaging;
using Recar2.Algorithms;
using Xunit;
using Rectangle = Dalledor.Primitives.Rectangle;

namespace Recar2.Tests.Recar2Algorithms
{
	public class PlateLocalizationTests
	{
		// A grey 640x480 frame with one plate-like band: 120x20 pixels of black and white vertical
		// strokes (the characters' edges) at x 250..369, y 300..319.
		private static Matrix FrameWithPlate()
		{
			const int width = 640, height = 480;
			var data = Enumerable.Repeat((byte)128, width * height).ToArray();
			for (int y = 300; y < 320; y++)
				for (int x = 250; x < 370; x++)
					data[y * width + x] = (byte)((x / 4) % 2 == 0 ? 20 : 235);
			return new Matrix(width, height, data);
		}

		[Fact]
		public void FindsThePlateBandInAFrame()
		{
			// The phase as the program makes it: its configuration (stored defaults) through the factory.
			var factory = new PlateLocalizationPhaseFactory(new PlateLocalizationPhaseConfiguration());
			IPlateLocalizationPhase phase = factory.CreatePhase("test");

			PlateLocateZone[] zones = phase.Process(FrameWithPlate());

			Assert.NotEmpty(zones);
			PlateLocateZone best = zones.OrderByDescending(z => z.Weight).First();
			Assert.InRange(310, best.Rect.Left, best.Rect.Right);
			Assert.InRange(best.Rect.Top, 290, 310);
			Assert.InRange(best.Rect.Bottom, 310, 330);
		}

		[Fact]
		public void CentresTheZoneOnThePlateWithOneSmoothingPass()
		{
			// The stored defaults with one smoothing pass, the fewest the settings screen offers.
			var d = PlateLocalizationAlgParameters.Defaults;
			var parameters = new PlateLocalizationAlgParameters(d.TopIgnoreLines, d.BottomIgnoreLines,
				d.PlateMinWidthTop, d.PlateMinHeightTop, d.PlateMaxWidthTop, d.PlateMaxHeightTop,
				d.PlateMinWidthBottom, d.PlateMinHeightBottom, d.PlateMaxWidthBottom, d.PlateMaxHeightBottom,
				d.PlatesNeeded, d.LowerLimitSquareHistogram, d.UpperLimitSquareHistogram, d.MinimumQuantityThreshold,
				d.ColsPerPlate, d.ElimWeakCandsNeighborCount, 1, d.MinSquareThreshold, d.ExpandColumnWidth);
			var phase = new PlateLocalizationPhaseFactory(new ParametersSource<PlateLocalizationAlgParameters>(parameters)).CreatePhase("test");

			PlateLocateZone best = phase.Process(FrameWithPlate()).OrderByDescending(z => z.Weight).First();

			// The plate spans x 250..369; the zone's centre falls in its middle half.
			Assert.InRange((best.Rect.Left + best.Rect.Right) / 2, 280, 340);
		}

		[Fact]
		public void FindsNoZoneInAFlatFrame()
		{
			var phase = new PlateLocalizationPhaseFactory(new PlateLocalizationPhaseConfiguration()).CreatePhase("test");

			Assert.Empty(phase.Process(new Matrix(640, 480, Enumerable.Repeat((byte)128, 640 * 480).ToArray())));
		}

		[Fact]
		public void ZoneMergedWithALaterZoneIsNotMergedAgain()
		{
			// The first zone merges with the third. The second overlaps the third as well, but the
			// third is taken, so the second is kept as it is.
			var zones = new[] { new Rectangle(0, 0, 10, 10), new Rectangle(6, 0, 10, 10), new Rectangle(3, 0, 10, 10) };
			var expected = new[] { new Rectangle(0, 0, 13, 10), new Rectangle(6, 0, 10, 10) };

			Assert.Equal(expected, MergeZones.OnlyMergeIntersectZones(zones, 0.5));
			Assert.Equal(expected, MergeZones.OnlyMergeVerticalZones(zones, 5, 0.5));
		}
	}
}

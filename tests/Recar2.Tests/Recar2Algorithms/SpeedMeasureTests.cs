using System;
using Dalledor.Primitives;
using Recar2.Algorithms;
using Recar2.SpeedMeasure;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
	public class SpeedMeasureTests
	{
		[Fact]
		public void PlateMovingAlongTheMeasuredAreaGivesItsSpeed()
		{
			// The whole 100x200 frame shows a road area 10 m wide and 40 m long (0.2 m a pixel
			// down the frame). The plate's bottom moves 100 px (20 m) in 2 s: 10 m/s = 36 km/h.
			var configuration = new CompositeConfiguration(VideoChannelMode.SlowSpeed);
			configuration.SpeedControlConfiguration.Parameters =
				new SpeedMeasureParameters(0f, 1f, 1f, 0f, 0f, 0f, 1f, 1f, 10f, 40f, true, SpeedMeasureModeEnum.InQuadrilateral);
			var speedMeasure = new SpeedMeasure.SpeedMeasure(configuration.SpeedControlConfiguration);
			var start = new DateTime(2024, 1, 1, 12, 0, 0);
			var frames = new[]
			{
				new FrameDataLocation(new Rectangle(40, 40, 20, 10), start),
				new FrameDataLocation(new Rectangle(40, 90, 20, 10), start.AddSeconds(1)),
				new FrameDataLocation(new Rectangle(40, 140, 20, 10), start.AddSeconds(2)),
			};

			Assert.True(speedMeasure.IsEnabled);
			Assert.Equal(36f, speedMeasure.Process(new FrameContainer(frames, new Size(100, 200), true)), 3);
			Assert.True(float.IsNaN(speedMeasure.Process(new FrameContainer(frames, new Size(100, 200), false))));
		}
	}
}

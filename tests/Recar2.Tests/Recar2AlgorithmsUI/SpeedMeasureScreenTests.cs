using Dalledor.AppServices;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.AlgProcessor.UI;
using Xunit;

namespace Recar2.Tests.Recar2AlgorithmsUI
{
	// Job: the speed measurement screen (051's SpeedMeasureSetupControl over a channel's speed control
	// configuration, as 037's video channel setup builds it): the form's Defaults button, then Apply,
	// stores the whole frame as the measured zone.
	public class SpeedMeasureScreenTests
	{
		[Fact]
		public void DefaultsStoreTheWholeFrameAsTheZone()
		{
			var source = ParametersSource.Create(
				new SpeedMeasureParameters(0.2f, 0.8f, 0.9f, 0.1f, 0.3f, 0.3f, 0.7f, 0.7f, 3f, 10f, true, SpeedMeasureModeEnum.InQuadrilateral));
			using (var allocator = new ImageDataAllocator())
			using (var screen = new SpeedMeasureSetupControl(new ImageSourceSubscriptions(allocator), source))
			{
				ISetupControl setup = screen;
				setup.BeforeSetup();
				screen.CreateControl();
				setup.UpdateControl();
				setup.SetDefaults();

				// The form applies only a screen that reports a change.
				Assert.True(setup.IsModify);
				Assert.True(setup.Apply());
				setup.AfterSetup();
			}

			var stored = source.Parameters;
			Assert.Equal(new[] { 0f, 1f, 1f, 0f }, new[] { stored.LeftUpperPointX, stored.RightUpperPointX, stored.RightDownPointX, stored.LeftDownPointX });
			Assert.Equal(new[] { 0f, 0f, 1f, 1f }, new[] { stored.LeftUpperPointY, stored.RightUpperPointY, stored.RightDownPointY, stored.LeftDownPointY });
		}
	}
}

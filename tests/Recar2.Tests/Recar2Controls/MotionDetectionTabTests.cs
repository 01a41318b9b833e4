using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Controls;
using Recar2.Core;
using Recar2.Tests.Recar2Core;
using Xunit;

namespace Recar2.Tests.Recar2Controls
{
	// A settings page of a channel: 037's motion detection tab, as the channel's setup pages make
	// it over the channel's process unit configuration, its frames and its unit's phases factory.
	// A minimum threshold typed on the tab is stored on Apply.
	public class MotionDetectionTabTests
	{
		internal sealed class Streams : IVideoChannelVideoStreams
		{
			public Streams(IImageSourceImages frames) => Live = frames;
			public IImageSourceImages this[VideoStreamType type] => Live;
			public IImageSourceImages Live { get; }
			public IImageSourceImages Transformed => Live;
			public IImageSourceImages FpsLimited => Live;
			public IImageSourceImages Processing => Live;
		}

		[Fact]
		public void TypedMinimumThresholdIsStored()
		{
			using var allocator = new ImageDataAllocator();
			var channel = new TestVideoChannel(1) { VideoStreams = new Streams(new ImageSourceSubscriptions(allocator)) };
			var configuration = new ProcessUnitConfiguration(VideoChannelMode.FastSpeed);
			var models = new ProcessUnitTests.NoModels();
			var phases = new CorePhasesFactory(configuration.CompositeConfiguration, false, models, models, models, null);
			using (var screen = new MotionDetectionSetup(configuration, channel, true, phases))
			{
				ISetupControl setup = screen;
				setup.BeforeSetup();
				screen.CreateControl();
				setup.UpdateControl();
				setup.ControlShow();

				((System.Windows.Forms.NumericUpDown)screen.Controls.Find("_txtCoefMinThreshold", true)[0]).Value = 0.07m;

				Assert.True(setup.Apply());
				setup.ControlHide();
				setup.AfterSetup();
			}

			Assert.Equal(0.07, configuration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters.CoefMinThreshold, 6);
		}
	}
}

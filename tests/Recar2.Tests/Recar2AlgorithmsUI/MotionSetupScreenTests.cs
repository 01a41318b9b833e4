using System.Linq;
using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Setup;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using Xunit;

namespace Recar2.Tests.Recar2AlgorithmsUI
{
	// Job: CarControl's motion detection setup screen (051's MotionDetectionSetupControl, as 037's
	// MotionDetectionSetup opens it over the channel's frames): a frame shown to the open screen runs
	// the preview algorithm and draws its graph, and the minimum threshold typed on the second tab,
	// which reaches the stored parameters only through its copy into the first tab, is stored.
	public class MotionSetupScreenTests
	{
		[Fact]
		public void ThresholdTypedOnTheSecondTabIsStoredAndAFrameDrawsTheGraph()
		{
			var source = ParametersSource.Create(MotionDetectionAlgParameters.Defaults);
			using var allocator = new ImageDataAllocator();
			var frames = new ImageSourceSubscriptions(allocator);
			using (var screen = new MotionDetectionSetupControl(source, frames, "@Motion"))
			{
				ISetupControl setup = screen;
				setup.BeforeSetup();
				screen.CreateControl();
				setup.UpdateControl();
				setup.ControlShow();

				((NumericUpDown)screen.Controls.Find("_txtCoefMinThreshold2", true)[0]).Value = 0.07m;

				using (var frame = new Reference<ImageData>())
				{
					Assert.True(allocator.TryAllocate(frame, ImageDataFormat.Y8, 64, 48));
					frames.Publish(frame, new MetadataContainer());
				}
				// The graph is drawn: at least the threshold lines stand out from the background.
				var graph = (System.Drawing.Bitmap)((PictureBox)screen.Controls.Find("_picMotionGraph", true)[0]).Image;
				var background = graph.GetPixel(0, 0);
				Assert.Contains(Enumerable.Range(0, graph.Width * graph.Height), i => graph.GetPixel(i % graph.Width, i / graph.Width) != background);

				Assert.True(setup.Apply());
				setup.ControlHide();
				setup.AfterSetup();
			}

			Assert.Equal(0.07, source.Parameters.CoefMinThreshold, 6);
			Assert.Equal(MotionDetectionAlgParameters.Defaults.CoefMaxThreshold, source.Parameters.CoefMaxThreshold);
		}
	}
}

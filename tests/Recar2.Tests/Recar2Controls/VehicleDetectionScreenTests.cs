using System.Windows.Forms;
using Dalledor.Setup;
using Recar2.Algorithms;
using Recar2.Core;
using Recar2.Core.UI.Controls;
using Xunit;

namespace Recar2.Tests.Recar2Controls
{
	// A recognition settings screen of CarControl: 037's vehicle detection page, as the channel's
	// algorithm setup builds it over the channel's process unit configuration. Lowering the largest
	// number of detected frames pulls the smallest down with it, and Apply stores both.
	public class VehicleDetectionScreenTests
	{
		[Fact]
		public void LoweredMaximumPullsTheMinimumAndIsStored()
		{
			var configuration = new ProcessUnitConfiguration(VideoChannelMode.FastSpeed);
			using (var screen = new VehicleDetectionSetupControl(configuration))
			{
				ISetupControl setup = screen;
				setup.BeforeSetup();
				setup.UpdateControl();
				var max = (NumericUpDown)screen.Controls.Find("_numMaxDetectFrames", true)[0];
				var min = (NumericUpDown)screen.Controls.Find("_numMinDetectFrames", true)[0];

				max.Value = 6;
				min.Value = 5;
				max.Value = 3;
				Assert.Equal(3, min.Value);
				Assert.True(setup.IsModify);

				Assert.True(setup.Apply());
			}

			var stored = configuration.CompositeConfiguration.OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters;
			Assert.Equal(3, stored.MaximumDetectedFrames);
			Assert.Equal(3, stored.MinimumDetectedFrames);
		}
	}
}

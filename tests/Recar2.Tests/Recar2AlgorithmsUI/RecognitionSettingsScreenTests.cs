using Dalledor.AppServices;
using Dalledor.Setup;
using Dalledor.Setup.Controls;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using Xunit;

namespace Recar2.Tests.Recar2AlgorithmsUI
{
	// Job: a recognition settings screen of CarControl (051's AlgorithmSettingsControl over 051's
	// MotionDetectionAlgSettings, as 037's MotionDetectionSetup builds them): a value set in its
	// editor is stored in the parameters source and read back into a fresh screen.
	public class RecognitionSettingsScreenTests
	{
		[Fact]
		public void ValueSetInTheMotionScreenIsStoredAndReadBack()
		{
			var defaults = MotionDetectionAlgParameters.Defaults;
			var source = ParametersSource.Create(defaults);
			var settings = new MotionDetectionAlgSettings();
			using (var screen = new AlgorithmSettingsControl<MotionDetectionAlgParameters>(source, settings))
			{
				ISetupControl setup = screen;
				setup.BeforeSetup();
				screen.CreateControl();
				screen.UpdateControl();
				var editor = (TrackBarSettingControl<int>)screen.GetParameterControl(settings.KM);
				editor.Value = defaults.KM + 7;
				Assert.True(setup.Apply());
				setup.AfterSetup();
			}

			Assert.Equal(defaults.KM + 7, source.Parameters.KM);
			Assert.Equal(defaults.InertiaFramesCount, source.Parameters.InertiaFramesCount);

			var shown = new MotionDetectionAlgSettings();
			using (var screen = new AlgorithmSettingsControl<MotionDetectionAlgParameters>(source, shown))
			{
				screen.CreateControl();
				screen.UpdateControl();
				var editor = (TrackBarSettingControl<int>)screen.GetParameterControl(shown.KM);
				Assert.Equal(defaults.KM + 7, editor.Value);
			}
			Assert.Equal(defaults.KM + 7, shown.KM.Value);
		}
	}
}

using System.Windows.Forms;
using Dalledor.AppServices;
using Dalledor.Primitives;
using Dalledor.Setup;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Algorithms.UI;
using Xunit;

namespace Recar2.Tests.Recar2AlgorithmsUI
{
	// Job: CarControl's capture area and plate size screen (051's ConvenientAlgorithmSetupControl over
	// a ConvenientAlgorithmSetupContext, as 037's SetupCaptureAreaAndPlateSize builds them): after the
	// form's Defaults button, the matrix count and the minimal plate width typed into the screen are
	// stored in the convenient algorithm's parameters, and a fresh screen shows the count again.
	public class CaptureAreaAndPlateSizeScreenTests
	{
		private static ConvenientAlgorithmSetupContext NewContext(IParametersSource<ConvenientAlgorithmParameters> source)
		{
			return new ConvenientAlgorithmSetupContext("@Test")
			{
				Configuration = source,
				RecogConfiguration = ParametersSource.Create(RecogStencilAlgParameters.Defaults),
				UIConfiguration = new ConvenientSetupUIConfiguration(),
				IsAdvanced = true,
				RenderContextType = WidgetRenderContextType.GdiPlus,
				ImageSourceFactories = new IPreviewImageSourceFactory[0]
			};
		}

		private static NumericUpDown Field(Control screen, string name)
		{
			return (NumericUpDown)screen.Controls.Find(name, true)[0];
		}

		[Fact]
		public void MatrixCountAndPlateWidthAreStoredAndReadBack()
		{
			var source = ParametersSource.Create(ConvenientAlgorithmParameters.Defaults);
			using (var screen = new ConvenientAlgorithmSetupControl(NewContext(source)))
			{
				ISetupControl setup = screen;
				setup.BeforeSetup();
				screen.CreateControl();
				setup.UpdateControl();
				setup.SetDefaults();
				Field(screen, "_txtMatrixesCount").Value = 3;
				Field(screen, "_txtRealZone1Width").Value = 10.0m;
				Assert.True(setup.Apply());
				setup.AfterSetup();
			}

			var stored = source.Parameters;
			Assert.Equal(3, stored.MatrixesCount);
			Assert.Equal(PlateSizeMode.Relative, stored.RealPlateSize1.Mode);
			Assert.Equal(0.10, stored.RealPlateSize1.Position.Width, 3);
			Assert.Equal(ConvenientAlgorithmParameters.Defaults.RealPlateSize2.Position.Size, stored.RealPlateSize2.Position.Size);

			using (var screen = new ConvenientAlgorithmSetupControl(NewContext(source)))
			{
				((ISetupControl)screen).UpdateControl();
				Assert.Equal(3m, Field(screen, "_txtMatrixesCount").Value);
			}
		}

		[Fact]
		public void ZonesStayAsTheyAreWhileAPlateWidthIsZero()
		{
			var source = ParametersSource.Create(ConvenientAlgorithmParameters.Defaults);
			using (var screen = new ConvenientAlgorithmSetupControl(NewContext(source)))
			{
				screen.UpdateZoneControllers(ConvenientAlgorithmParameters.Defaults);
				Field(screen, "_txtRealZone1Width").Value = 0m;

				screen.UpdateZoneControllers();

				Assert.Equal(0m, Field(screen, "_txtRealZone1Width").Value);
			}
		}

		[Fact]
		public void MatrixCountChangesWithPixelPlatesAndNoPhasesFactory()
		{
			var d = ConvenientAlgorithmParameters.Defaults;
			var pixels = new ConvenientAlgorithmParameters(d.MatrixesCount, d.IsProcessAllMatrixes, d.Roi, d.ConvenientPlateSize,
				new PlateSize(PlateSizeMode.Pixel, new RectangleD(0, 0, 80, 20)),
				new PlateSize(PlateSizeMode.Pixel, new RectangleD(0, 0, 160, 40)), false);
			var source = ParametersSource.Create(pixels);
			using (var screen = new ConvenientAlgorithmSetupControl(NewContext(source)))
			{
				screen.UpdateZoneControllers(pixels);
				Field(screen, "_txtMatrixesCount").Value = 3;

				Assert.True(((ISetupControl)screen).Apply());
			}

			Assert.Equal(3, source.Parameters.MatrixesCount);
		}
	}
}

/*
 * Both tests round-trip a CompositeConfiguration through MemoryStorage: they change one group of
 * parameters, Save the configuration, Load it into a new configuration of the same mode, and check
 * that the changed value comes back while untouched values keep their defaults.
 */
using Dalledor.Storage;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
	public class AlgorithmSettingsTests
	{
		[Fact]
		public void EditedLocalizationSettingIsStoredAndLoadedBack()
		{
			// As the channel settings do it: fetch the shown settings from the configuration, edit
			// one, apply the snapshot, and store the configuration.
			var configuration = new CompositeConfiguration(VideoChannelMode.SlowSpeed);
			// Fetch fills the editable settings from the configuration's current parameters; the
			// edit is then applied by assigning GetSnapshot back.
			var settings = new PlateLocalizationAlgSettings();
			settings.Fetch(configuration.PlateLocalizationPhaseConfiguration.Parameters);
			settings.PlatesNeeded.Value = 5;
			configuration.PlateLocalizationPhaseConfiguration.Parameters = settings.GetSnapshot();

			var storage = new MemoryStorage();
			configuration.Save(new MemoryStorageWriter(storage));
			// A fresh configuration, so any non-default value can only come from the storage.
			var loaded = new CompositeConfiguration(VideoChannelMode.SlowSpeed);
			loaded.Load(new MemoryStorageReader(storage));

			Assert.Equal(5, loaded.PlateLocalizationPhaseConfiguration.Parameters.PlatesNeeded);
			// An unedited field must still equal the stored defaults after the round trip.
			Assert.Equal(PlateLocalizationAlgParameters.Defaults.ColsPerPlate,
				loaded.PlateLocalizationPhaseConfiguration.Parameters.ColsPerPlate);
		}

		[Fact]
		public void StoredPlateSizesLoadBack()
		{
			var configuration = new CompositeConfiguration(VideoChannelMode.SlowSpeed);
			// A plate size in pixel mode, 120 wide and 30 high.
			var size = new PlateSize(PlateSizeMode.Pixel, new Dalledor.Primitives.RectangleD(0, 0, 120, 30));
			var defaults = ConvenientAlgorithmParameters.Defaults;
			// Every argument is copied from the defaults except the fifth, RealPlateSize1.
			configuration.ConvenientAlgorithmConfiguration.Parameters = new ConvenientAlgorithmParameters(
				defaults.MatrixesCount, defaults.IsProcessAllMatrixes, defaults.Roi, defaults.ConvenientPlateSize,
				size, defaults.RealPlateSize2, defaults.UseNativeResolution);

			var storage = new MemoryStorage();
			configuration.Save(new MemoryStorageWriter(storage));
			var loaded = new CompositeConfiguration(VideoChannelMode.SlowSpeed);
			loaded.Load(new MemoryStorageReader(storage));

			Assert.Equal(PlateSizeMode.Pixel, loaded.ConvenientAlgorithmConfiguration.Parameters.RealPlateSize1.Mode);
			Assert.Equal(120, loaded.ConvenientAlgorithmConfiguration.Parameters.RealPlateSize1.Position.Width);
			// RealPlateSize2 was passed through from the defaults and must load back unchanged.
			Assert.Equal(defaults.RealPlateSize2.Position, loaded.ConvenientAlgorithmConfiguration.Parameters.RealPlateSize2.Position);
		}
	}
}

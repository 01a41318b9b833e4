using System.Collections.Generic;
using System.Linq;
using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Storage;
using Recar2.Algorithms;
using Recar2.Models;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
	public class CompositeAlgorithmTests
	{
		// No plate models and no OpenVINO models: what an installation without models has.
		private sealed class NoModels : IModelProvider, Algorithms.IStencilWeightsProvider, IOpenVinoModelsProvider
		{
			public IEnumerable<Model> PlateModels => Enumerable.Empty<Model>();
			public Dalledor.Modeling.Model NoiseModelData => null;
			public IReadOnlyDictionary<Algorithms.PlateStencilData, double> Weights => new Dictionary<Algorithms.PlateStencilData, double>();
			public OpenVinoModel GetModel(string id) => null;
			public IEnumerable<OpenVinoModel> GetModels() => Enumerable.Empty<OpenVinoModel>();
			public IEnumerable<string> GetIdModels() => Enumerable.Empty<string>();
			public float GetWeight(string id) => 0;
		}

		[Fact]
		public void LiteStrategyFindsThePlateZoneAndTheNetworkWithoutModelReadsNothing()
		{
			// As the core builds it: the channel's configuration, the phases factory, the algorithm
			// factory. Lite localization with the default recognition method (LPRNet).
			var configuration = new CompositeConfiguration(VideoChannelMode.SlowSpeed);
			var d = configuration.CompositeAlgorithmConfiguration.Parameters;
			configuration.CompositeAlgorithmConfiguration.Parameters = new CompositeAlgorithmParameters(
				d.IsVehicleTypeClassificationEnabled, d.IsSpecialTransportClassificationEnabled, Algorithms.ProcessingStrategy.Lite,
				d.VehicleDetectionStrategy, d.AllowedUnrecognizedSymbolCount, d.UsePlateSizeSpecifiedLimitsInRecognitionStage,
				d.RecognitionMethod, d.IsInvertingColorsOnLPRNet, d.QuadWarpType, d.ConfidenceCalcType);
			var models = new NoModels();
			var algorithm = new CompositeAlgorithmFactory(new PPAPhasesFactory(configuration, models, models, models)).CreateAlgorithm("test");

			// A grey frame with one plate-like band of strokes at x 250..369, y 300..319.
			var data = Enumerable.Repeat((byte)128, 640 * 480).ToArray();
			for (int y = 300; y < 320; y++)
				for (int x = 250; x < 370; x++)
					data[y * 640 + x] = (byte)((x / 4) % 2 == 0 ? 20 : 235);
			var intermediate = new IntermediateAlgorithmData();

			var variants = algorithm.Recognize(new Matrix(640, 480, data), intermediate);

			// The zones found at each scale, mapped back to the frame through that scale's converter.
			var all = intermediate.GetAll();
			var zones = all.Where(e => e.Key.StartsWith("Zones")).SelectMany(e =>
				((IEnumerable<Rectangle>)e.Value).Select(((ConvenientMatrixConverter)all["Converter" + e.Key.Substring(5)]).GetOriginal)).ToArray();
			Assert.Contains(zones, z => z.Left <= 310 && z.Right >= 310 && z.Top <= 310 && z.Bottom >= 310);
			Assert.Empty(variants);
			algorithm.Dispose();
		}

		[Fact]
		public void SettingsStoredWithoutRecognitionMethodLoadAsStencilRecognitionWithMotionDetection()
		{
			// An older settings file: the localization strategy is stored, the recognition method not.
			var storage = new MemoryStorage();
			var writer = new MemoryStorageWriter(storage);
			var strategy = writer.BeginChildObject("ProcessingStrategy");
			strategy.WriteParameter("Localization", LocalizationStrategy.Lite);
			writer.EndChildObject(strategy);

			var loaded = CompositeAlgorithmParameters.Serializer.Load(new MemoryStorageReader(storage));

			Assert.Equal(LocalizationStrategy.Lite, loaded.ProcessingStrategy.Localization);
			Assert.Equal(Algorithms.RecognitionMethod.Standard, loaded.RecognitionMethod);
			Assert.Equal(Algorithms.VehicleDetectionType.MotionDetectionStrategy, loaded.VehicleDetectionStrategy.VehicleDetectionType);
		}
	}
}

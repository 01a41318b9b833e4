/*
 * Holds the "Composite" algorithm settings as an immutable parameter object and moves them to and
 * from object storage. CompositeAlgorithmConfiguration hands its base class a name, the serializer
 * and Defaults. SerializerImpl.Load rebuilds the parameters key by key and falls back to Defaults
 * for each absent key. Save writes the same keys, with the two strategy values inside a nested
 * "ProcessingStrategy" child. Load and Save must use identical key names for values to round-trip.
 */
using Dalledor;
using Dalledor.Storage;
using Dalledor.AppServices;

namespace Recar2.Algorithms
{
	public class CompositeAlgorithmConfiguration : SerializableConfiguration<CompositeAlgorithmParameters>
	{
		/// <summary>
		/// The name "Composite" is the child key under which an enclosing
		/// CompositeConfigurationBase stores and finds these settings.
		/// </summary>
		public CompositeAlgorithmConfiguration()
			: base(new ConfigurationName("Composite"), CompositeAlgorithmParameters.Serializer, CompositeAlgorithmParameters.Defaults)
		{
		}
	}

	public class CompositeAlgorithmParameters
	{
		public static IParametersSerializer<CompositeAlgorithmParameters> Serializer { get; } = new SerializerImpl();

		/// <summary>
		/// Used both as the starting value and as the per-key fallback in Load, so changing a value
		/// here also changes what stored data lacking that key loads as.
		/// </summary>
		public static CompositeAlgorithmParameters Defaults { get; } = new CompositeAlgorithmParameters(
			isVehicleDetectionEnabled: false, 
			processingStrategy: Algorithms.ProcessingStrategy.Lite, 
			allowedUnrecognizedSymbolCount: 2, 
			usePlateSizeSpecifiedLimitsInRecognitionStage: false);

		private sealed class SerializerImpl : IParametersSerializer<CompositeAlgorithmParameters>
		{
			public CompositeAlgorithmParameters Load(IObjectStorageReader reader)
			{
				Verify.Argument.IsNotNull(reader, nameof(reader));

				var isVehicleDetectionEnabled = reader.TryReadParameter("IsVehicleDetectionEnabled", Defaults.IsVehicleDetectionEnabled);

				var processingStrategyStorage = reader.TryGetChildStorage("ProcessingStrategy");
				// With no "ProcessingStrategy" child, Defaults.ProcessingStrategy is kept; Defaults
				// also fill keys missing inside an existing child.
				var processingStrategy = Defaults.ProcessingStrategy;
				if (processingStrategyStorage != null)
				{
					processingStrategy = new ProcessingStrategy
					{
						Localization = processingStrategyStorage.TryReadParameter("Localization", Defaults.ProcessingStrategy.Localization),
						ImageResizing = processingStrategyStorage.TryReadParameter("ImageResizing", Defaults.ProcessingStrategy.ImageResizing)
					};
				}

				// The stored key "MaxAllowedUnrecognizedChars" differs from the property name.
				// Save writes the same key, and renaming only one side would make Load quietly
				// return the default of 2.
				var allowedUnrecognizedSymbolCount = reader.TryReadParameter("MaxAllowedUnrecognizedChars", Defaults.AllowedUnrecognizedSymbolCount);
				var usePlateSizeSpecifiedLimitsInRecognitionStage = reader.TryReadParameter("UsePlateSizeSpecifiedLimitsInRecognitionStage", Defaults.UsePlateSizeSpecifiedLimitsInRecognitionStage);

				return new CompositeAlgorithmParameters(isVehicleDetectionEnabled, processingStrategy, allowedUnrecognizedSymbolCount, usePlateSizeSpecifiedLimitsInRecognitionStage);
			}

			public void Save(CompositeAlgorithmParameters parameters, IObjectStorageWriter writer)
			{
				Verify.Argument.IsNotNull(parameters, nameof(parameters));
				Verify.Argument.IsNotNull(writer, nameof(writer));

				writer.WriteParameter("IsVehicleDetectionEnabled", parameters.IsVehicleDetectionEnabled);

				// BeginChildObject and EndChildObject are paired around the two nested writes.
				// Load reads them back through TryGetChildStorage under the same
				// "ProcessingStrategy" name.
				var nestedWriter = writer.BeginChildObject("ProcessingStrategy");
				nestedWriter.WriteParameter("Localization", parameters.ProcessingStrategy.Localization);
				nestedWriter.WriteParameter("ImageResizing", parameters.ProcessingStrategy.ImageResizing);
				writer.EndChildObject(nestedWriter);

				writer.WriteParameter("MaxAllowedUnrecognizedChars", parameters.AllowedUnrecognizedSymbolCount);
				writer.WriteParameter("UsePlateSizeSpecifiedLimitsInRecognitionStage", parameters.UsePlateSizeSpecifiedLimitsInRecognitionStage);
			}
		}

		public ProcessingStrategy ProcessingStrategy { get; }

		public bool IsVehicleDetectionEnabled { get; }

		public int AllowedUnrecognizedSymbolCount { get; }

		public bool UsePlateSizeSpecifiedLimitsInRecognitionStage { get; }

		/// <summary>
		/// The top-level properties are get-only and assigned only here, so they never change after
		/// construction and Defaults can be handed out as a shared instance.
		/// </summary>
		public CompositeAlgorithmParameters(bool isVehicleDetectionEnabled, ProcessingStrategy processingStrategy, int allowedUnrecognizedSymbolCount, bool usePlateSizeSpecifiedLimitsInRecognitionStage)
		{
			IsVehicleDetectionEnabled = isVehicleDetectionEnabled;
			ProcessingStrategy = processingStrategy;
			AllowedUnrecognizedSymbolCount = allowedUnrecognizedSymbolCount;
			UsePlateSizeSpecifiedLimitsInRecognitionStage = usePlateSizeSpecifiedLimitsInRecognitionStage;
		}
	}
}

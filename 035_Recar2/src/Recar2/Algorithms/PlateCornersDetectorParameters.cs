using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Сериализуемые настройки для алгоритма поиска номера.
	/// </summary>
	public class PlateCornersDetectorParameters
	{
		/// <summary>
		/// Число перезапусков алгоритма (0 - без перезапусков).
		/// </summary>
		public int LaunchesCount { get; }

		/// <summary>
		/// Минимальное расширение, когда мы ищем по вернему углу для предыдущего результата.
		/// </summary>
		public double ExpandHorizontal { get; }

		/// <summary>
		/// Максимальное расширение, когда мы ищем по вернему углу для предыдущего результата.
		/// </summary>
		public double ExpandVertical { get; }

		/// <summary>
		/// Порог распознавания угловой точки в номере.
		/// </summary>
		public double ConfidenceThreshold { get; }

		/// <summary>
		/// Конструктор.
		/// </summary>
		public PlateCornersDetectorParameters(int launchesCount, double expandHorizontal, double expandVertical, double confidenceThreshold)
		{
			// Every value is bounded by the Minimum and Maximum classes: LaunchesCount 1 to 10,
			// both expansions 0 to 2, confidence 0 to 1. An out-of-range value throws here rather
			// than being clamped.
			Argument.IsInRange(Minimum.LaunchesCount, launchesCount, Maximum.LaunchesCount, nameof(launchesCount));
			Argument.IsInRange(Minimum.ExpandHorizontal, expandHorizontal, Maximum.ExpandHorizontal, nameof(expandHorizontal));
			Argument.IsInRange(Minimum.ExpandVertical, expandVertical, Maximum.ExpandVertical, nameof(expandVertical));
			Argument.IsInRange(Minimum.ConfidenceThreshold, confidenceThreshold, Maximum.ConfidenceThreshold, nameof(confidenceThreshold));

			LaunchesCount = launchesCount;
			ExpandHorizontal = expandHorizontal;
			ExpandVertical = expandVertical;
			ConfidenceThreshold = confidenceThreshold;
		}

		#region Дефолтные значения параметров

		/// <summary>
		/// Сериализатор настроек.
		/// </summary>
		[NotNull]
		public static IParametersSerializer<PlateCornersDetectorParameters> Serializer { get; } = new SerializerImpl();

		/// <summary>
		/// Параметры по умолчанию.
		/// </summary>
		[NotNull]
		public static PlateCornersDetectorParameters Defaults { get; } = new PlateCornersDetectorParameters(3, 0.13, 0.065, 0.5);

		/// <summary>
		/// Минимальные значения параметров.
		/// </summary>
		public static class Minimum
		{
			/// <summary>
			/// Число перезапусков алгоритма (0 - без перезапусков).
			/// </summary>
			public static int LaunchesCount = 1;

			/// <summary>
			/// Минимальное расширение, когда мы ищем по вернему углу для предыдущего результата.
			/// </summary>
			public static double ExpandHorizontal = 0;

			/// <summary>
			/// Минимальное расширение, когда мы ищем по вернему углу для предыдущего результата.
			/// </summary>
			public static double ExpandVertical = 0;

			/// <summary>
			/// Порог распознавания угловой точки в номере.
			/// </summary>
			public static double ConfidenceThreshold = 0.0;
		}

		/// <summary>
		/// Максимальные значения параметров.
		/// </summary>
		public static class Maximum
		{
			/// <summary>
			/// Число перезапусков алгоритма (0 - без перезапусков).
			/// </summary>
			public static int LaunchesCount = 10;

			/// <summary>
			/// Минимальное расширение, когда мы ищем по вернему углу для предыдущего результата.
			/// </summary>
			public static double ExpandHorizontal = 2;

			/// <summary>
			/// Минимальное расширение, когда мы ищем по вернему углу для предыдущего результата.
			/// </summary>
			public static double ExpandVertical = 2;

			/// <summary>
			/// Порог распознавания угловой точки в номере.
			/// </summary>
			public static double ConfidenceThreshold = 1.0;
		}
		#endregion

		#region Сериализация

		/// <summary>
		/// Реализация сериализаатора.
		/// </summary>
		private sealed class SerializerImpl : IParametersSerializer<PlateCornersDetectorParameters>
		{
			/// <summary>
			/// Загрузка параметров.
			/// </summary>
			public PlateCornersDetectorParameters Load(IObjectStorageReader reader)
			{
				Argument.IsNotNull(reader, nameof(reader));

				// Each value sits in a "Value" attribute under its own key, unlike the other
				// parameter classes. A stored value outside the bounds makes Load throw instead of
				// using the default.
				var launchesCount = reader.TryReadParameter(nameof(LaunchesCount), "Value", Defaults.LaunchesCount);
				var expandHorzionalMin = reader.TryReadParameter(nameof(ExpandHorizontal), "Value", Defaults.ExpandHorizontal);
				var expandVertical = reader.TryReadParameter(nameof(ExpandVertical), "Value", Defaults.ExpandVertical);
				var confidenceThreshold = reader.TryReadParameter(nameof(ConfidenceThreshold), "Value", Defaults.ConfidenceThreshold);

				return new PlateCornersDetectorParameters(launchesCount, expandHorzionalMin, expandVertical, confidenceThreshold);
			}

			/// <summary>
			/// Сохранение параметров.
			/// </summary>
			public void Save(PlateCornersDetectorParameters parameters, IObjectStorageWriter writer)
			{
				Argument.IsNotNull(parameters, nameof(parameters));
				Argument.IsNotNull(writer, nameof(writer));

				// Uses the same "Value" attribute that Load reads; changing it on one side only
				// loses the saved settings.
				writer.WriteParameter(nameof(LaunchesCount), "Value", parameters.LaunchesCount);
				writer.WriteParameter(nameof(ExpandHorizontal), "Value", parameters.ExpandHorizontal);
				writer.WriteParameter(nameof(ExpandVertical), "Value", parameters.ExpandVertical);
				writer.WriteParameter(nameof(ConfidenceThreshold), "Value", parameters.ConfidenceThreshold);
			}
		}
		#endregion
	}
}

using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Параметры алгоритма поиска номеров в списке.
	/// </summary>
	public class KnownPlatesAlgorithmParameters
	{
		/// <summary>
		/// Минимальное приемлемое схождение двух номеров (по коэфициенту Жаккара).
		/// </summary>
		public double MinSimilarity { get; }

		/// <summary>
		/// Максимальное смещение начиная с которого мы ищем схождение номеров.
		/// </summary>
		public int MaxShift { get; }

		/// <summary>
		/// Конструктор.
		/// </summary>
		public KnownPlatesAlgorithmParameters(double minSimilarity, int maxShift)
		{
			// Values are stored unchecked; Defaults gives 0.7 similarity and a shift of 0.
			MinSimilarity = minSimilarity;
			MaxShift = maxShift;
		}

		#region Дефолтные значения параметров

		/// <summary>
		/// Сериализатор настроек.
		/// </summary>
		[NotNull]
		public static IParametersSerializer<KnownPlatesAlgorithmParameters> Serializer { get; } = new SerializerImpl();

		/// <summary>
		/// Параметры по умолчанию.
		/// </summary>
		[NotNull]
		public static KnownPlatesAlgorithmParameters Defaults { get; } = new KnownPlatesAlgorithmParameters(0.7, 0);
		#endregion

		/// <summary>
		/// Сериализатор.
		/// </summary>
		private sealed class SerializerImpl : IParametersSerializer<KnownPlatesAlgorithmParameters>
		{
			/// <summary>
			/// Загрузка параметров.
			/// </summary>
			public KnownPlatesAlgorithmParameters Load(IObjectStorageReader reader)
			{
				Argument.IsNotNull(reader, nameof(reader));

				// Reads each key separately, so a storage holding only MinSimilarity still gets
				// MaxShift 0 from Defaults.
				return new KnownPlatesAlgorithmParameters(
					reader.TryReadParameter(nameof(MinSimilarity), Defaults.MinSimilarity),
					reader.TryReadParameter(nameof(MaxShift), Defaults.MaxShift)
				);
			}

			/// <summary>
			/// Сохранение параметров.
			/// </summary>
			public void Save(KnownPlatesAlgorithmParameters parameters, IObjectStorageWriter writer)
			{
				Argument.IsNotNull(parameters, nameof(parameters));
				Argument.IsNotNull(writer, nameof(writer));

				// Key names come from nameof and must match the names used in Load.
				writer.WriteParameter(nameof(MinSimilarity), parameters.MinSimilarity);
				writer.WriteParameter(nameof(MaxShift), parameters.MaxShift);
			}
		}
	}

}

using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Сериализуемые параметры алгоритма детектирования движения по кадрам автомобиля
	/// </summary>
	public class MotionDetectionAlgParameters
	{
		/// <summary>
		/// Множитель временного окна для усреднения движения, в кол-ве кадров
		/// </summary>
		public int KM { get; }

		/// <summary>
		/// Порог детектирования движения. Максимальное смещение между событиями <see cref="IMotionDetectionAlg.DetectMotions"/> в пикселях.
		/// </summary>
		public double AMotion { get; }

		/// <summary>
		/// Default 0.5; no range is enforced.
		/// </summary>
		public double InertiaCoefficient { get; }

		/// <summary>
		/// Default 3 frames; must be zero or more.
		/// </summary>
		public int InertiaFramesCount { get; }

		/// <summary>
		/// Коэффициент верхнего порога окна детектирования
		/// </summary>
		public double AM { get; }

		/// <summary>
		/// Прибавка добавляемая к порогу <see cref="AMotion"/>, для распознавания резкого изменения положения ТС
		/// </summary>
		public int SpecialPointThresholdAddition { get; }

		/// <summary>
		/// Минимальный порог
		/// </summary>
		public double CoefMinThreshold { get; }

		/// <summary>
		/// Максимальный порог
		/// </summary>
		public double CoefMaxThreshold { get; }

		/// <summary>
		/// Конструктор
		/// </summary>
		public MotionDetectionAlgParameters(
			int kM,
			double aMotion,
			double inertiaCoefficient,
			int inertiaFramesCount,
			double aM,
			int specialPointThresholdAddition,
			double coefMinThreshold,
			double coefMaxThreshold
		)
		{
			// Only InertiaFramesCount is checked. A negative stored value makes Load throw instead
			// of falling back to the default; the other fields accept any value.
			Argument.IsNotNegative(inertiaFramesCount, nameof(inertiaFramesCount));
			KM = kM;
			AMotion = aMotion;
			InertiaCoefficient = inertiaCoefficient;
			InertiaFramesCount = inertiaFramesCount;
			AM = aM;
			SpecialPointThresholdAddition = specialPointThresholdAddition;
			CoefMinThreshold = coefMinThreshold;
			CoefMaxThreshold = coefMaxThreshold;
		}

		#region Дефолтные значения параметров

		/// <summary>
		/// Сериализатор настроек.
		/// </summary>
		[NotNull]
		public static IParametersSerializer<MotionDetectionAlgParameters> Serializer { get; } = new SerializerImpl();

		/// <summary>
		/// Параметры по умолчанию.
		/// </summary>
		[NotNull]
		public static MotionDetectionAlgParameters Defaults { get; } = new MotionDetectionAlgParameters(200, 3.0, 0.5, 3, 1.2, 7, 0.05, 0.95);
		#endregion

		#region Сериализация

		/// <summary>
		/// Реализация сериализаатора.
		/// </summary>
		private sealed class SerializerImpl : IParametersSerializer<MotionDetectionAlgParameters>
		{
			/// <summary>
			/// Загрузка параметров.
			/// </summary>
			public MotionDetectionAlgParameters Load(IObjectStorageReader reader)
			{
				Argument.IsNotNull(reader, nameof(reader));

				// Missing keys fall back to Defaults: KM 200, AMotion 3.0, InertiaCoefficient 0.5,
				// InertiaFramesCount 3, AM 1.2, addition 7, thresholds 0.05 and 0.95.
				return new MotionDetectionAlgParameters(
					reader.TryReadParameter(nameof(KM), Defaults.KM),
					reader.TryReadParameter(nameof(AMotion), Defaults.AMotion),
					reader.TryReadParameter(nameof(InertiaCoefficient), Defaults.InertiaCoefficient),
					reader.TryReadParameter(nameof(InertiaFramesCount), Defaults.InertiaFramesCount),
					reader.TryReadParameter(nameof(AM), Defaults.AM),
					reader.TryReadParameter(nameof(SpecialPointThresholdAddition), Defaults.SpecialPointThresholdAddition),
					reader.TryReadParameter(nameof(CoefMinThreshold), Defaults.CoefMinThreshold),
					reader.TryReadParameter(nameof(CoefMaxThreshold), Defaults.CoefMaxThreshold)
				);
			}

			/// <summary>
			/// Сохранение параметров.
			/// </summary>
			public void Save(MotionDetectionAlgParameters parameters, IObjectStorageWriter writer)
			{
				Argument.IsNotNull(parameters, nameof(parameters));
				Argument.IsNotNull(writer, nameof(writer));

				// Writes in the same key set Load reads, so a save and load round-trip keeps every
				// field.
				writer.WriteParameter(nameof(KM), parameters.KM);
				writer.WriteParameter(nameof(AMotion), parameters.AMotion);
				writer.WriteParameter(nameof(InertiaCoefficient), parameters.InertiaCoefficient);
				writer.WriteParameter(nameof(InertiaFramesCount), parameters.InertiaFramesCount);
				writer.WriteParameter(nameof(AM), parameters.AM);
				writer.WriteParameter(nameof(SpecialPointThresholdAddition), parameters.SpecialPointThresholdAddition);
				writer.WriteParameter(nameof(CoefMinThreshold), parameters.CoefMinThreshold);
				writer.WriteParameter(nameof(CoefMaxThreshold), parameters.CoefMaxThreshold);
			}
		}
		#endregion
	}
}

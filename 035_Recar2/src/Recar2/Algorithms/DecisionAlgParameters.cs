using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;
using Dalledor.Verify;
using System;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Сериализуемые настройки для алгоритма формирования окончательного результата распознавания номера.
	/// </summary>
	public class DecisionAlgParameters
	{
		/// <summary>
		/// Величина временного интервала для накопления результатов анализа последовательности кадров для принятия окончательного решения (по истечении таймаута принять решение независимо от достаточности набранной статистики).
		/// </summary>
		public TimeSpan DecisionTimeout { get; }

		/// <summary>
		/// Максимальное различие по вероятности для двух номеров, получивших максимальное количество отметок,
		/// При котором этими результатами распознавания можно пренебречь.
		/// </summary>
		public double MaxProbDifference { get; }

		/// <summary>
		/// Порог для принятия решения, распознавания номера (если тако номер уже есть в списке, то забираем его).
		/// </summary>
		public double MinDecisionThreshold { get; }

		/// <summary>
		/// Минимальное количество кадров для принятия решения.
		/// </summary>
		public int MinDecisionFrames { get; }

		/// <summary>
		/// Минимальное количество кадров для принятия решения о неопознанном номере.
		/// </summary>
		public int MinUnrecogDecisionFrames { get; }

		/// <summary>
		/// Максимальное количество кадров для принятия решения.
		/// </summary>
		public int MaxDecisionFrames { get; }

		/// <summary>
		///	Максимальное количество неопознанных символов в результате чтения (при достижении этого числа, кандидат на неопознанный номер будет идти на общих условиях)
		///	Если 0 - любое количество неопознанных символов, если -1 - николько.
		/// </summary>
		public int MaxAllowedUnrecognizedChars { get; }

		/// <summary>
		/// True, если требуется взять лучшие номера для оценки ct при штамповке.
		/// </summary>
		public bool SelectBestPlateForStencilStep { get; }

		/// <summary>
		/// Установлено таймаут - время за которое запоминаются результаты после окончания работы алгоритма распознавания движения
		/// </summary>
		public TimeSpan MotionTimeout { get; }

		/// <summary>
		/// Включено принятие решения о нераспознанном номере после окончания работы детектирования движения
		/// </summary>
		public bool MakeUnrecogDecisionByMotion { get; }

		/// <summary>
		/// Количество кадров после завершения работы детектирования движения, после которых можно принимать решение о нераспознанном номере
		/// </summary>
		public int FrameNumberFromDetectMotion { get; }

		/// <summary>
		/// Включена ли опция улучшения номера с наибольшей вероятностью оживших символов
		/// </summary>
		public bool IsImproveBestResult { get; }

		/// <summary>
		/// Включена ли опция подбора неопознанных символов в результате
		/// </summary>
		public bool IsImproveUnrecogSymbols { get; }

		/// <summary>
		/// Пороговое значение пересечения кандидатов на неопознанный результат
		/// </summary>
		public double IntersectionThreshold { get; }


		/// <summary>
		/// Коэффициент увеличения числа символьных значений для номера с наибольшим количеством символьных значений при буксировке оживления
		/// </summary>
		public double ValueSymbolCoef { get; }

		/// <summary>
		/// Включена ли опция влияния коэффициентов оживления на результирующую оценку достоверности
		/// </summary>
		public bool IsCoeffConfidenceEnabled { get; }

		/// <summary>
		/// Коэффициент снижения достоверности результирующего номера.
		/// Применяется в случаях, когда результирующий номер является результатом оживления неопознанных символов.
		/// </summary>
		public double ReductionConfidenceCoefficient { get; }

		/// <summary>
		/// Конструктор.
		/// </summary>
		public DecisionAlgParameters (
			TimeSpan decisionTimeout,
			double maxProbDifference,
			double minDecisionThreshold,
			int minDecisionFrames,
			int minUnrecogDecisionFrames,
			int maxDecisionFrames,
			int maxAllowedUnrecognizedChars,
			bool selectBestPlateForStencilStep,
			TimeSpan motionTimeout,
			bool makeUnrecogDecisionByMotion,
			int frameNumberFromDetectMotion,
			bool isImproveBestResult,
			bool isImproveUnrecogSymbols,
			double intersectionThreshold,
			double valueSymbolCoef,
			bool isCoeffConfidenceEnabled,
			double reductionConfidenceCoefficient
		)
		{
			// No validation: the frame counts, thresholds and timeouts are stored as given, and
			// nothing checks MinDecisionFrames against MaxDecisionFrames.
			DecisionTimeout = decisionTimeout;
			MaxProbDifference = maxProbDifference;
			MinDecisionThreshold = minDecisionThreshold;
			MinDecisionFrames = minDecisionFrames;
			MinUnrecogDecisionFrames = minUnrecogDecisionFrames;
			MaxDecisionFrames = maxDecisionFrames;
			MaxAllowedUnrecognizedChars = maxAllowedUnrecognizedChars;
			SelectBestPlateForStencilStep = selectBestPlateForStencilStep;
			MotionTimeout = motionTimeout;
			MakeUnrecogDecisionByMotion = makeUnrecogDecisionByMotion;
			FrameNumberFromDetectMotion = frameNumberFromDetectMotion;
			IsImproveBestResult = isImproveBestResult;
			IsImproveUnrecogSymbols = isImproveUnrecogSymbols;
			IntersectionThreshold = intersectionThreshold;
			ValueSymbolCoef = valueSymbolCoef;
			IsCoeffConfidenceEnabled = isCoeffConfidenceEnabled;
			ReductionConfidenceCoefficient = reductionConfidenceCoefficient;
		}

		#region Дефолтные значения параметров

		/// <summary>
		/// Параметры по умолчанию.
		/// </summary>
		[NotNull]
		public static DecisionAlgParameters Defaults { get; } = new DecisionAlgParameters(TimeSpan.FromMilliseconds(1500), 0.2, 0.8, 6, 14, 15, 1, false, TimeSpan.FromSeconds(10), false, 10, true, true, 0.7, 0.5, false, reductionConfidenceCoefficient: 0.9f);

		/// <summary>
		/// Параметры по умолчанию для режима распознавания на больших скоростях.
		/// </summary>
		[NotNull]
		public static DecisionAlgParameters DefaultsFast { get; } = new DecisionAlgParameters(TimeSpan.FromMilliseconds(500), Defaults.MaxProbDifference, Defaults.MinDecisionThreshold, 4, Defaults.MinUnrecogDecisionFrames, Defaults.MaxDecisionFrames, Defaults.MaxAllowedUnrecognizedChars, Defaults.SelectBestPlateForStencilStep, Defaults.MotionTimeout, Defaults.MakeUnrecogDecisionByMotion, Defaults.FrameNumberFromDetectMotion, Defaults.IsImproveBestResult, Defaults.IsImproveUnrecogSymbols, Defaults.IntersectionThreshold, Defaults.ValueSymbolCoef, Defaults.IsCoeffConfidenceEnabled, Defaults.ReductionConfidenceCoefficient);

		/// <summary>
		/// Параметры по умолчанию для режима распознавания на ПЛАНШЕТЕ.
		/// </summary>
		[NotNull]
		public static DecisionAlgParameters DefaultsTablet { get; } = new DecisionAlgParameters(TimeSpan.FromMilliseconds(500), Defaults.MaxProbDifference, Defaults.MinDecisionThreshold, 4, Defaults.MinUnrecogDecisionFrames, 15, Defaults.MaxAllowedUnrecognizedChars, Defaults.SelectBestPlateForStencilStep, Defaults.MotionTimeout, Defaults.MakeUnrecogDecisionByMotion, Defaults.FrameNumberFromDetectMotion, Defaults.IsImproveBestResult, Defaults.IsImproveUnrecogSymbols, Defaults.IntersectionThreshold, Defaults.ValueSymbolCoef, Defaults.IsCoeffConfidenceEnabled, Defaults.ReductionConfidenceCoefficient);
		#endregion

		#region Методы

		/// <summary>
		/// Форматировщик конфигурации для заданных дефолтных настроек.
		/// </summary>
		/// <param name="defaults">Дефолтные настройки.</param>
		public static IParametersSerializer<DecisionAlgParameters> GetSerializer(DecisionAlgParameters defaults)
		{
			Argument.IsNotNull(defaults, nameof(defaults));

			// The reference check reuses the shared Serializer for the slow preset. Any other
			// defaults, including an equal copy, get a new SerializerImpl on each call.
			if (ReferenceEquals(defaults, Defaults))
			{
				// Serializer is initialised after Defaults in declaration order, so it captures a
				// non-null Defaults. Moving it above Defaults would break that.
				return Serializer;
			}
			return new SerializerImpl(defaults);
		}


		/// <summary>
		/// Форматировщик конфигурации для заданного пресета.
		/// </summary>
		/// <param name="defaultPreset">Пресет.</param>
		public static IParametersSerializer<DecisionAlgParameters> GetSerializer(VideoChannelMode defaultPreset)
		{
			// Throws ArgumentException for a mode that GetDefaults does not map.
			return GetSerializer(GetDefaults(defaultPreset));
		}
		#endregion

		/// <summary>
		/// Дефолтные параметры для заданного пресета.
		/// </summary>
		/// <param name="defaultsPreset">Пресет.</param>
		public static DecisionAlgParameters GetDefaults(VideoChannelMode defaultsPreset) =>
			defaultsPreset switch
			{
				VideoChannelMode.SlowSpeed => Defaults,
				VideoChannelMode.FastSpeed => DefaultsFast,
				VideoChannelMode.Tablet => DefaultsTablet,
				_ => throw new ArgumentException($"Unknown defaults preset: {defaultsPreset}.", nameof(defaultsPreset)),
			};
		#region Сериализация

		/// <summary>
		/// Реализация сериализаатора.
		/// </summary>
		private sealed class SerializerImpl : IParametersSerializer<DecisionAlgParameters>
		{
			/// <summary>
			/// Конструктор.
			/// </summary>
			public SerializerImpl(DecisionAlgParameters defaults)
			{
				Argument.IsNotNull(defaults, nameof(defaults));

				Defaults = defaults;
			}

			/// <summary>
			/// Дефолтные параметры.
			/// </summary>
			[NotNull]
			private DecisionAlgParameters Defaults { get; }

			/// <summary>
			/// Загрузка параметров.
			/// </summary>
			public DecisionAlgParameters Load(IObjectStorageReader reader)
			{
				Argument.IsNotNull(reader, nameof(reader));

				// Any key missing from storage takes the value from the defaults this serializer
				// was built with. So the same stored file loads differently under the fast or
				// tablet preset. No range checks are made here or in the constructor.
				return new DecisionAlgParameters(
					reader.TryReadParameter(nameof(DecisionTimeout), Defaults.DecisionTimeout),
					reader.TryReadParameter(nameof(MaxProbDifference), Defaults.MaxProbDifference),
					reader.TryReadParameter(nameof(MinDecisionThreshold), Defaults.MinDecisionThreshold),
					reader.TryReadParameter(nameof(MinDecisionFrames), Defaults.MinDecisionFrames),
					reader.TryReadParameter(nameof(MinUnrecogDecisionFrames), Defaults.MinUnrecogDecisionFrames),
					reader.TryReadParameter(nameof(MaxDecisionFrames), Defaults.MaxDecisionFrames),
					reader.TryReadParameter(nameof(MaxAllowedUnrecognizedChars), Defaults.MaxAllowedUnrecognizedChars),
					reader.TryReadParameter(nameof(SelectBestPlateForStencilStep), Defaults.SelectBestPlateForStencilStep),
					reader.TryReadParameter(nameof(MotionTimeout), Defaults.MotionTimeout),
					reader.TryReadParameter(nameof(MakeUnrecogDecisionByMotion), Defaults.MakeUnrecogDecisionByMotion),
					reader.TryReadParameter(nameof(FrameNumberFromDetectMotion), Defaults.FrameNumberFromDetectMotion),
					reader.TryReadParameter(nameof(IsImproveBestResult), Defaults.IsImproveBestResult),
					reader.TryReadParameter(nameof(IsImproveUnrecogSymbols), Defaults.IsImproveUnrecogSymbols),
					reader.TryReadParameter(nameof(IntersectionThreshold), Defaults.IntersectionThreshold),
					reader.TryReadParameter(nameof(ValueSymbolCoef), Defaults.ValueSymbolCoef),
					reader.TryReadParameter(nameof(IsCoeffConfidenceEnabled), Defaults.IsCoeffConfidenceEnabled),
					reader.TryReadParameter(nameof(ReductionConfidenceCoefficient), Defaults.ReductionConfidenceCoefficient)
				);
			}

			/// <summary>
			/// Сохранение параметров.
			/// </summary>
			public void Save(DecisionAlgParameters parameters, IObjectStorageWriter writer)
			{
				Argument.IsNotNull(parameters, nameof(parameters));
				Argument.IsNotNull(writer, nameof(writer));

				// Keys are the property names via nameof, so renaming a property orphans values
				// already saved under the old name.
				writer.WriteParameter(nameof(DecisionTimeout), parameters.DecisionTimeout);
				writer.WriteParameter(nameof(MaxProbDifference), parameters.MaxProbDifference);
				writer.WriteParameter(nameof(MinDecisionThreshold), parameters.MinDecisionThreshold);
				writer.WriteParameter(nameof(MinDecisionFrames), parameters.MinDecisionFrames);
				writer.WriteParameter(nameof(MinUnrecogDecisionFrames), parameters.MinUnrecogDecisionFrames);
				writer.WriteParameter(nameof(MaxDecisionFrames), parameters.MaxDecisionFrames);
				writer.WriteParameter(nameof(MaxAllowedUnrecognizedChars), parameters.MaxAllowedUnrecognizedChars);
				writer.WriteParameter(nameof(SelectBestPlateForStencilStep), parameters.SelectBestPlateForStencilStep);
				writer.WriteParameter(nameof(MotionTimeout), parameters.MotionTimeout);
				writer.WriteParameter(nameof(MakeUnrecogDecisionByMotion), parameters.MakeUnrecogDecisionByMotion);
				writer.WriteParameter(nameof(FrameNumberFromDetectMotion), parameters.FrameNumberFromDetectMotion);
				writer.WriteParameter(nameof(IsImproveBestResult), parameters.IsImproveBestResult);
				writer.WriteParameter(nameof(IsImproveUnrecogSymbols), parameters.IsImproveUnrecogSymbols);
				writer.WriteParameter(nameof(IntersectionThreshold), parameters.IntersectionThreshold);
				writer.WriteParameter(nameof(ValueSymbolCoef), parameters.ValueSymbolCoef);
				writer.WriteParameter(nameof(IsCoeffConfidenceEnabled), parameters.IsCoeffConfidenceEnabled);
				writer.WriteParameter(nameof(ReductionConfidenceCoefficient), parameters.ReductionConfidenceCoefficient);
			}
		}

		/// <summary>
		/// Сериализатор настроек.
		/// </summary>
		[NotNull]
		public static IParametersSerializer<DecisionAlgParameters> Serializer { get; } = new SerializerImpl(Defaults);
		#endregion
	}
}

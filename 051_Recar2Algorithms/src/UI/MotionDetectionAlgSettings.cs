/*
 * Exposes the eight tunable parameters of a motion-detection algorithm as editable interval
 * settings, and converts them to and from a MotionDetectionAlgParameters package. The nested
 * static Metadata class holds one descriptor per parameter with its name, display text, format,
 * allowed range, step and default, the defaults coming from MotionDetectionAlgParameters.Defaults.
 * The constructor wraps each descriptor in an IntegerSetting or DoubleSetting and stores it both
 * in a typed property and in the Settings array. Fetch copies a package's values into those
 * settings, and GetSnapshot reads them back into a new package.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;
using Recar2.Algorithms.Settings;

namespace Recar2.Algorithms.UI
{
	/// <summary>
	/// Параметры алгоритма выделения специального движения.
	/// </summary>
	public sealed class MotionDetectionAlgSettings : AlgorithmSettingsBase<MotionDetectionAlgParameters>
	{
		#region metadata

		/// <summary>
		/// Only the InertiaCoefficient display name is built from this scope as a localized key;
		/// every other name and description in Metadata is a constant Russian string.
		/// </summary>
		private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.MotionDetection.Settings");

		/// <summary>
		/// Because these descriptors sit in their own nested static class, they are built only on
		/// first access to Metadata, which in this code happens in the instance constructor, after
		/// the outer static constructor has loaded the locales.
		/// </summary>
		private static class Metadata
		{
			public static IntervalSettingMetadata<int> KM { get; }
			public static IntervalSettingMetadata<double> AMotion { get; }
			public static IntervalSettingMetadata<double> InertiaCoefficient { get; }
			public static IntervalSettingMetadata<int> InertiaFramesCount { get; }
			public static IntervalSettingMetadata<double> AM { get; }
			public static IntervalSettingMetadata<int> SpecialPointThresholdAddition { get; }
			public static IntervalSettingMetadata<double> CoefMinThreshold { get; }
			public static IntervalSettingMetadata<double> CoefMaxThreshold { get; }

			static Metadata()
			{
				// Every Name comes from nameof on the matching parameter property, so renaming a
				// property in MotionDetectionAlgParameters keeps the setting name in step.
				KM = new IntervalSettingMetadata<int>
				{
					Name = nameof(MotionDetectionAlgParameters.KM),
					DisplayNameSource = new ConstantString("Коэффициент привыкания фона"),
					FormatString = "{0} кадров",
					MinimumValue = 0,
					MaximumValue = 1000000,
					Step = 1,
					DefaultValue = MotionDetectionAlgParameters.Defaults.KM
				};

				AMotion = new IntervalSettingMetadata<double>
				{
					Name = nameof(MotionDetectionAlgParameters.AMotion),
					DisplayNameSource = new ConstantString("Коэф. для расчета: IsMotion >= _aMotion*Fon"),
					FormatString = "{0}",
					MinimumValue = 0.0,
					MaximumValue = 1000000.0,
					Step = 1.0,
					DefaultValue = MotionDetectionAlgParameters.Defaults.AMotion
				};

				// The description says motion counts when it is present in more than
				// InertiaFramesCount times the coefficient of the last InertiaFramesCount frames,
				// so with 10 frames and a coefficient of 0.5, motion must appear in more than 5 of
				// the last 10.
				InertiaCoefficient = new IntervalSettingMetadata<double>
				{
					Name = nameof(MotionDetectionAlgParameters.InertiaCoefficient),
					DisplayNameSource = new LocalizedString(LocalizationScope + nameof(InertiaCoefficient)),
					FormatString = "{0}",
					MinimumValue = 0.0,
					MaximumValue = 1000000.0,
					Step = 1.0,
					DefaultValue = MotionDetectionAlgParameters.Defaults.InertiaCoefficient,
					DescriptionSource = new ConstantString("Движение обнаруживается, если оно есть больше чем на " +
						nameof(MotionDetectionAlgParameters.InertiaFramesCount) + "*" +
						"InertiaKoef" + " кадрах из последних " +
						nameof(MotionDetectionAlgParameters.InertiaFramesCount) + " кадров.")
				};

				InertiaFramesCount = new IntervalSettingMetadata<int>
				{
					Name = nameof(MotionDetectionAlgParameters.InertiaFramesCount),
					DisplayNameSource = new ConstantString("Количество кадров для инерции"),
					FormatString = "{0}",
					MinimumValue = 0,
					MaximumValue = 1000000,
					Step = 1,
					DefaultValue = MotionDetectionAlgParameters.Defaults.InertiaFramesCount
				};

				AM = new IntervalSettingMetadata<double>
				{
					Name = nameof(MotionDetectionAlgParameters.AM),
					DisplayNameSource = new ConstantString("Коэффициент для расчета доверительного " +
						"интервала для всего изображения"),
					FormatString = "{0}",
					MinimumValue = 0.0,
					MaximumValue = 1000000.0,
					Step = 1.0,
					DefaultValue = MotionDetectionAlgParameters.Defaults.AM
				};

				// This is the only integer setting with a narrow range, 0 to 100 pixels, while the
				// other integers allow up to 1,000,000.
				SpecialPointThresholdAddition = new IntervalSettingMetadata<int>
				{
					Name = nameof(MotionDetectionAlgParameters.SpecialPointThresholdAddition),
					DisplayNameSource = new ConstantString("Добавка к порогу определения " +
						"специальных точек в пикселях"),
					FormatString = "{0} пикселей",
					MinimumValue = 0,
					MaximumValue = 100,
					Step = 1,
					DefaultValue = MotionDetectionAlgParameters.Defaults.SpecialPointThresholdAddition
				};

				// This and CoefMaxThreshold are fractions limited to 0 to 1 with a step of 0.001,
				// which gives 1000 increments across the range.
				CoefMinThreshold = new IntervalSettingMetadata<double>
				{
					Name = nameof(MotionDetectionAlgParameters.CoefMinThreshold),
					DisplayNameSource = new ConstantString("Коэффициент для расчета нижнего порога " +
						"количества точек с движением, необходимых для обнаружения движения"),
					FormatString = "{0}",
					MinimumValue = 0.0,
					MaximumValue = 1.0,
					Step = 0.001,
					DefaultValue = MotionDetectionAlgParameters.Defaults.CoefMinThreshold
				};

				CoefMaxThreshold = new IntervalSettingMetadata<double>
				{
					Name = nameof(MotionDetectionAlgParameters.CoefMaxThreshold),
					DisplayNameSource = new ConstantString("Коэффициент для расчета нижнего порога " +
						"количества точек с движением, необходимых для обнаружения движения"),
					FormatString = "{0}",
					MinimumValue = 0.0,
					MaximumValue = 1.0,
					Step = 0.001,
					DefaultValue = MotionDetectionAlgParameters.Defaults.CoefMaxThreshold
				};
			}
		}

		#endregion


		#region properties

		/// <summary>
		/// Количество кадров привыкания фона.
		/// </summary>
		public IIntervalSetting<int> KM { get; }
		/// <summary>
		/// Коэффициент для расчета с проверкой IsMotion.
		/// </summary>
		public IIntervalSetting<double> AMotion { get; }
		/// <summary>
		/// Инерция.
		/// </summary>
		public IIntervalSetting<double> InertiaCoefficient { get; }
		/// <summary>
		/// Количество кадров инерции.
		/// </summary>
		public IIntervalSetting<int> InertiaFramesCount { get; }
		/// <summary>
		/// Коэффициент для расчета доверительного интервала для всего изображения.
		/// </summary>
		public IIntervalSetting<double> AM { get; }
		/// <summary>
		/// Добавка к порогу определения специальных точек в пикселях.
		/// </summary>
		public IIntervalSetting<int> SpecialPointThresholdAddition { get; }
		/// <summary>
		/// Коэффициент для расчета нижнего порога количества точек с
		/// движением, необходимых для обнаружения движения.
		/// </summary>
		public IIntervalSetting<double> CoefMinThreshold { get; }
		/// <summary>
		/// Коэффициент для расчета верхнего порога количества точек с
		/// движением, необходимых для обнаружения движения.
		/// </summary>
		public IIntervalSetting<double> CoefMaxThreshold { get; }

		#endregion


		#region constructor

		/// <summary>
		/// Статический конструктор класса <see cref="MotionDetectionAlgSettings"/>.
		/// </summary>
		static MotionDetectionAlgSettings()
		{
			// Runs once per type, before the first instance is created, so localized names can be
			// resolved for every instance.
			Locales.LoadFromAssembly(typeof(MotionDetectionAlgSettings).Assembly);
		}

		/// <summary>
		/// Конструктор класса <see cref="MotionDetectionAlgSettings"/>.
		/// </summary>
		public MotionDetectionAlgSettings()
		{
			// Each assignment expression returns the new setting, so each array element is the
			// same object as its typed property and edits through either are seen by both.
			Settings = new IGeneralSetting[]
			{
				KM = new IntegerSetting(Metadata.KM),
				AMotion = new DoubleSetting(Metadata.AMotion),
				InertiaCoefficient = new DoubleSetting(Metadata.InertiaCoefficient),
				InertiaFramesCount = new IntegerSetting(Metadata.InertiaFramesCount),
				AM = new DoubleSetting(Metadata.AM),
				SpecialPointThresholdAddition = new IntegerSetting(Metadata.SpecialPointThresholdAddition),
				CoefMinThreshold = new DoubleSetting(Metadata.CoefMinThreshold),
				CoefMaxThreshold = new DoubleSetting(Metadata.CoefMaxThreshold)
			};
		}

		#endregion


		#region public methods

		/// <summary>
		/// Запонить настройки типа <see cref="MotionDetectionAlgSettings"/> из пакета
		/// с параметрами типа <see cref="MotionDetectionAlgParameters"/>.
		/// </summary>
		/// <param name="parameters">Пакет с параметрами.</param>
		public override void Fetch(MotionDetectionAlgParameters parameters)
		{
			// The null check throws before any setting is changed, so a null package leaves the
			// current values untouched.
			Verify.Argument.IsNotNull(parameters, nameof(parameters));

			// The values are copied one at a time with no cross-checks, so a package whose
			// CoefMinThreshold is above CoefMaxThreshold is accepted as given.
			KM.Value = parameters.KM;
			AM.Value = parameters.AM;
			AMotion.Value = parameters.AMotion;
			InertiaCoefficient.Value = parameters.InertiaCoefficient;
			InertiaFramesCount.Value = parameters.InertiaFramesCount;
			SpecialPointThresholdAddition.Value = parameters.SpecialPointThresholdAddition;
			CoefMinThreshold.Value = parameters.CoefMinThreshold;
			CoefMaxThreshold.Value = parameters.CoefMaxThreshold;
		}

		/// <summary>
		/// Получить пакет с параметрами типа <see cref="MotionDetectionAlgParameters"/>
		/// из настроек типа <see cref="MotionDetectionAlgSettings"/>.
		/// </summary>
		public override MotionDetectionAlgParameters GetSnapshot()
		{
			// Only KM and AM are read into locals; the other values are read inline in the
			// constructor call, which has the same effect.
			int km = KM.Value;
			var am = AM.Value;

			// The arguments are positional in the order KM, AMotion, InertiaCoefficient,
			// InertiaFramesCount, AM, SpecialPointThresholdAddition, CoefMinThreshold,
			// CoefMaxThreshold, so swapping two values of the same type, such as AM and AMotion,
			// would still compile but send each value to the wrong parameter.
			var result = new MotionDetectionAlgParameters(
				km, AMotion.Value, InertiaCoefficient.Value, InertiaFramesCount.Value, am,
				SpecialPointThresholdAddition.Value, CoefMinThreshold.Value, CoefMaxThreshold.Value);

			return result;
		}

		#endregion
	}
}

/*
 * Exposes the composite algorithm's parameters as a set of editable, localized settings and
 * converts between them and CompositeAlgorithmParameters. The constructor builds one setting per
 * parameter from static metadata, which supplies the name, localized display name and default
 * taken from CompositeAlgorithmParameters.Defaults, and registers them all in Settings.
 * GetSnapshot reads the current setting values into a new parameters object and groups the two
 * strategy values into a ProcessingStrategy. Fetch does the reverse, copying a parameters object
 * into the settings.
 */
using Dalledor.Localization;
using Dalledor.Setup.Settings;
using Recar2.Algorithms.Settings;
using Dalledor.Verify;

namespace Recar2.Algorithms.UI
{
	public sealed class CompositeAlgorithmSettings : AlgorithmSettingsBase<CompositeAlgorithmParameters>
	{
		public BooleanSetting IsVehicleDetectionEnabled { get; }
		public IRestrictedSetting<LocalizationStrategy> LocalizationStrategy { get; }
		public IRestrictedSetting<ImageResizingStrategy> ImageResizingStrategy { get; }
		public IntegerSetting MaxAllowedUnrecognizedChars { get; }
		public BooleanSetting UsePlateSizeSpecifiedLimitsInRecognitionStage { get; }

		/// <summary>
		/// Loads the locale strings embedded in this assembly once, before the first instance is
		/// built or a static member of the class is used.
		/// </summary>
		static CompositeAlgorithmSettings()
		{
			Locales.LoadFromAssembly(typeof(CompositeAlgorithmSettings).Assembly);
		}

		public CompositeAlgorithmSettings()
		{
			// Each property is assigned inside the array initializer, so the property and its
			// array entry are the same setting object and values written through one show through
			// the other.
			Settings = new IGeneralSetting[]
			{
				IsVehicleDetectionEnabled = new BooleanSetting(
					(IntervalSettingMetadata<bool>)Metadata.IsVehicleDetectionEnabled
				),
				LocalizationStrategy = new EnumSetting<LocalizationStrategy>(Metadata.LocalizationStrategy),
				ImageResizingStrategy = new EnumSetting<ImageResizingStrategy>(Metadata.ImageResizingStrategy),
				MaxAllowedUnrecognizedChars = new IntegerSetting(
					(IntervalSettingMetadata<int>)Metadata.MaxAllowedUnrecognizedChars
				),
				UsePlateSizeSpecifiedLimitsInRecognitionStage = new BooleanSetting(
					Metadata.UsePlateSizeSpecifiedLimitsInRecognitionStage
				)
			};
		}

		/// <summary>
		/// Each call returns a new object built from the values the settings hold at that moment.
		/// Later edits to the settings do not change an earlier snapshot.
		/// </summary>
		public override CompositeAlgorithmParameters GetSnapshot()
		{
			return new CompositeAlgorithmParameters(
				IsVehicleDetectionEnabled.Value,
				new ProcessingStrategy
				{
					Localization = LocalizationStrategy.Value,
					ImageResizing = ImageResizingStrategy.Value
				},
				MaxAllowedUnrecognizedChars.Value,
				UsePlateSizeSpecifiedLimitsInRecognitionStage.Value
			);
		}

		/// <summary>
		/// Throws when parameters is null. The setting MaxAllowedUnrecognizedChars takes its value
		/// from the parameter named AllowedUnrecognizedSymbolCount.
		/// </summary>
		public override void Fetch(CompositeAlgorithmParameters parameters)
		{
			Argument.IsNotNull(parameters, nameof(parameters));

			IsVehicleDetectionEnabled.Value = parameters.IsVehicleDetectionEnabled;
			LocalizationStrategy.Value = parameters.ProcessingStrategy.Localization;
			ImageResizingStrategy.Value = parameters.ProcessingStrategy.ImageResizing;
			MaxAllowedUnrecognizedChars.Value = parameters.AllowedUnrecognizedSymbolCount;
			UsePlateSizeSpecifiedLimitsInRecognitionStage.Value = parameters.UsePlateSizeSpecifiedLimitsInRecognitionStage;
		}

		/// <summary>
		/// Every entry combines LocalizationScope with a name to form its display-name key, so
		/// renaming an entry changes the key that is looked up.
		/// </summary>
		private static class Metadata
		{
			public static IntervalSettingMetadata<bool> IsVehicleDetectionEnabled { get; } = new IntervalSettingMetadata<bool>
			{
				Name = nameof(IsVehicleDetectionEnabled),
				DisplayNameSource = new LocalizedString(
					LocalizationScope + nameof(IsVehicleDetectionEnabled)
				),
				FormatString = "{0}",
				DefaultValue = CompositeAlgorithmParameters.Defaults.IsVehicleDetectionEnabled
			};

			public static RestrictedSettingMetadata<LocalizationStrategy> LocalizationStrategy { get; } = new RestrictedSettingMetadata<LocalizationStrategy>
			{
				Name = nameof(LocalizationStrategy),
				DisplayNameSource = new LocalizedString(
					LocalizationScope + nameof(LocalizationStrategy)
				),
				FormatString = "{0}",
				DefaultValue = CompositeAlgorithmParameters.Defaults.ProcessingStrategy.Localization
			};

			public static RestrictedSettingMetadata<ImageResizingStrategy> ImageResizingStrategy { get; } = new RestrictedSettingMetadata<ImageResizingStrategy>
			{
				Name = nameof(ImageResizingStrategy),
				DisplayNameSource = new LocalizedString(
					LocalizationScope + nameof(ImageResizingStrategy)
				),
				FormatString = "{0}",
				DefaultValue = CompositeAlgorithmParameters.Defaults.ProcessingStrategy.ImageResizing
			};

			/// <summary>
			/// Both the name and the localization key use the literal "MaxAllowedUnrecog" rather
			/// than the property name. The value ranges from 0 to 10 in steps of 1.
			/// </summary>
			public static IntervalSettingMetadata<int> MaxAllowedUnrecognizedChars { get; } = new IntervalSettingMetadata<int>
			{
				Name = "MaxAllowedUnrecog",
				DisplayNameSource = new LocalizedString(
					LocalizationScope + "MaxAllowedUnrecog"
				),
				FormatString = "{0}",
				MinimumValue = Minimum.MaxAllowedUnrecognizedChars,
				MaximumValue = Maximum.MaxAllowedUnrecognizedChars,
				DefaultValue = CompositeAlgorithmParameters.Defaults.AllowedUnrecognizedSymbolCount,
				Step = 1
			};

			public static SettingMetadata<bool> UsePlateSizeSpecifiedLimitsInRecognitionStage { get; } = new SettingMetadata<bool>
			{
				Name = nameof(UsePlateSizeSpecifiedLimitsInRecognitionStage),
				DisplayNameSource = new LocalizedString(
					LocalizationScope + nameof(UsePlateSizeSpecifiedLimitsInRecognitionStage)
				),
				FormatString = "{0}",
				DefaultValue = CompositeAlgorithmParameters.Defaults.UsePlateSizeSpecifiedLimitsInRecognitionStage
			};
		}

		/// <summary>
		/// This upper bound feeds MaximumValue in the metadata above. Raising it widens the range
		/// the integer setting offers.
		/// </summary>
		private static class Maximum
		{
			public const int MaxAllowedUnrecognizedChars = 10;
		}

		/// <summary>
		/// A lower bound of 0 allows a setting that permits no unrecognized characters at all.
		/// </summary>
		private static class Minimum
		{
			public const int MaxAllowedUnrecognizedChars = 0;
		}

		/// <summary>
		/// Formats to "Recar2.CompositeAlgorithmSettings", the prefix of every display-name key in
		/// Metadata.
		/// </summary>
		private static readonly LocalizationScope LocalizationScope
			= new LocalizationScope(string.Format("{0}.{1}", "Recar2", nameof(CompositeAlgorithmSettings)));
	}
}

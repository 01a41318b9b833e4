/*
 * Builds the algorithm settings pages for a process unit. The ProcessUnit and
 * ProcessUnitConfiguration overloads pass down to the CompositeConfiguration one, which yields
 * pages only in advance mode. Each page wraps settings loaded from a phase's parameters and takes
 * its title from this class's localization scope. A phase is skipped when its configuration is
 * null. The vehicle-type, YOLO and plate-corner pages also need a 64-bit process and a non-empty
 * settings list. A separate iterator yields the speed-measurement page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using Recar2.Algorithms.UI;
using PlateLocalizationAlgSettings = Recar2.Algorithms.Settings.PlateLocalizationAlgSettings;
using RecogStencilAlgSettings = Recar2.Algorithms.Settings.RecogStencilAlgSettings;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Widgets;

namespace Recar2.Core.UI
{
	internal static class ProcessUnitExtensions
	{
		static LocalizationScope LocalizationScope { get; } = new LocalizationScope(nameof(ProcessUnitExtensions));

		public static IEnumerable<ISetupControl> GetSetupControls(this ProcessUnit processUnit, bool advance = false)
		{
			return GetSetupControls(processUnit.Configuration, advance);
		}

		public static IEnumerable<ISetupControl> GetSetupControls(this ProcessUnitConfiguration configuration, bool advance = false)
		{
			// This overload is not an iterator, so a null configuration throws at the call.
			Verify.Argument.IsNotNull(configuration, nameof(configuration));
			return GetSetupControls(configuration.CompositeConfiguration, advance);
		}

		public static IEnumerable<ISetupControl> GetSetupControlsForVideoProcessing(this ProcessUnit processUnit)
		{
			// A null process unit configuration yields an empty sequence.
			var processUnitConfiguration = processUnit.Configuration;
			if (processUnitConfiguration != null)
			{
				var сonfiguration = processUnitConfiguration.CompositeConfiguration;
				if (сonfiguration.SpeedControlConfiguration != null)
				{
					var setting = new SpeedMeasureSetting(сonfiguration.SpeedControlConfiguration.Parameters);

					// The page appears only when the speed settings contain at least one entry.
					if (setting.Settings.Count > 0)
					{
						var control = new AlgorithmSettingsControl<SpeedMeasureParameters>(сonfiguration.SpeedControlConfiguration, setting)
						{
							Text = Locale.Current.GetString(LocalizationScope + "SpeedMeasureDetection"),
						};
						yield return control;
					}
				}
			}
		}

		public static IEnumerable<ISetupControl> GetSetupControls(this CompositeConfiguration configuration, bool advance = false)
		{
			// This method is an iterator, so the check and everything below run only when
			// enumeration starts, one page per step.
			Verify.Argument.IsNotNull(configuration, nameof(configuration));
			// A pointer size of 8 bytes means a 64-bit process.
			var is64Bit = IntPtr.Size == 8;
			// When advance is false, the sequence is empty.
			if (advance)
			{
				if (configuration.CompositeAlgorithmConfiguration != null)
				{
					var setting = new CompositeAlgorithmSettings();
					// Fetch loads the current parameters into the settings before the page is
					// built on them.
					setting.Fetch(configuration.CompositeAlgorithmConfiguration.Parameters);

					var control = new AlgorithmSettingsControl<CompositeAlgorithmParameters>(configuration.CompositeAlgorithmConfiguration, setting)
					{
						Text = Locale.Current.GetString(LocalizationScope + "Composite"),
					};
					yield return control;
				}

				if (configuration.DecisionPhaseConfiguration != null)
				{
					// Decision settings start from the phase defaults and are then overwritten by
					// the current parameters.
					var setting = new DecisionAlgSettings(configuration.DecisionPhaseConfiguration.Defaults);
					setting.Fetch(configuration.DecisionPhaseConfiguration.Parameters);

					var control = new AlgorithmSettingsControl<DecisionAlgParameters>(configuration.DecisionPhaseConfiguration, setting)
					{
						Text = Locale.Current.GetString(LocalizationScope + "Decision"),
					};
					yield return control;
				}

				if (configuration.VehicleTypeClassificationPhaseConfiguration != null && is64Bit)
				{
					var setting = new VehicleTypeClassifierSettings();
					setting.Fetch(configuration.VehicleTypeClassificationPhaseConfiguration.Parameters);

					if (setting.Settings.Count > 0)
					{
						var control = new AlgorithmSettingsControl<VehicleTypeClassifierParameters>(configuration.VehicleTypeClassificationPhaseConfiguration, setting)
						{
							Text = Locale.Current.GetString(LocalizationScope + "VehicleTypesClassification"),
						};
						yield return control;
					}
				}

				{// не может быть пустым по defaults
					// The plate localization and recognition pages are yielded in every advance
					// enumeration without a null check.
					var setting = new PlateLocalizationAlgSettings();
					setting.Fetch(configuration.PlateLocalizationPhaseConfiguration.Parameters);

					var control = new AlgorithmSettingsControl<PlateLocalizationAlgParameters>(configuration.PlateLocalizationPhaseConfiguration, setting)
					{
						Text = Locale.Current.GetString(LocalizationScope + "PlateLocalization"),
					};

					yield return control;
				}

				{// не может быть пустым по defaults
					var setting = new RecogStencilAlgSettings();
					setting.Fetch(configuration.PlateRecognitionPhaseConfiguration.Parameters);

					// This page's height is capped at 200.
					var control = new AlgorithmSettingsControl<RecogStencilAlgParameters>(configuration.PlateRecognitionPhaseConfiguration, setting)
					{
						Text = Locale.Current.GetString(LocalizationScope + "PlateRecognition"),
						MaxHeight = 200
					};
					yield return control;
				}

				if (configuration.YoloPlateDetectionPhaseConfiguration != null && is64Bit)
				{
					var setting = new YoloPlateDetectorSettings();
					setting.Fetch(configuration.YoloPlateDetectionPhaseConfiguration.Parameters);

					if (setting.Settings.Count > 0)
					{
						var control = new AlgorithmSettingsControl<YoloPlateDetectorParameters>(configuration.YoloPlateDetectionPhaseConfiguration, setting)
						{
							Text = Locale.Current.GetString(LocalizationScope + "YoloPlateDetection"),
						};
						yield return control;
					}
				}

				if (configuration.PlateCornersDetectionPhaseConfiguration != null && is64Bit)
				{
					var setting = new PlateCornersDetectorSettings();
					setting.Fetch(configuration.PlateCornersDetectionPhaseConfiguration.Parameters);

					if (setting.Settings.Count > 0)
					{
						var control = new AlgorithmSettingsControl<PlateCornersDetectorParameters>(configuration.PlateCornersDetectionPhaseConfiguration, setting)
						{
							Text = Locale.Current.GetString(LocalizationScope + "PlateCornersDetection"),
						};
						yield return control;
					}
				}
			}

		}

	}
}

/*
 * Exposes the decision algorithm's parameters as a set of individually editable, range-limited
 * settings with localized names, formats and tooltips, and converts between those settings and a
 * DecisionAlgParameters object. The constructor takes a DecisionAlgParameters as defaults. It
 * derives one metadata entry per parameter from it, using bounds from the nested Minimum and
 * Maximum classes, and wraps each entry in a typed setting object. GetSnapshot reads every
 * setting's current Value into a new parameters object. Fetch does the reverse, overwriting every
 * setting's Value from a given parameters object.
 */
using System;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Setup.Settings;


namespace Recar2.Algorithms.Settings {
	/// <summary>
	/// Each public setting property is both stored on the instance and listed in the inherited
	/// Settings array. Adding a parameter means touching the property list, Metadata, the array
	/// initializer, GetSnapshot and Fetch together.
	/// </summary>
	public sealed class DecisionAlgSettings: AlgorithmSettingsBase<DecisionAlgParameters> {
		/// <summary>
		/// Prefix for every localization key used here, covering display names, format strings and
		/// tooltips. Keys are built by concatenating this scope with a suffix such as
		/// "TipMotionTimeout".
		/// </summary>
		[NotNull]
		private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.Decisions." + typeof(DecisionAlgSettings).Name);


		/// <summary>
		/// The static constructor runs before the first instance is created. This loads the
		/// assembly's locale resources before any constructor below looks up display names, format
		/// strings or tooltips.
		/// </summary>
		static DecisionAlgSettings() {
			Locales.LoadFromAssembly(typeof(DecisionAlgSettings).Assembly);
		}

		/// <summary>
		/// Throws ArgumentNullException for null defaults. Otherwise it builds all metadata first,
		/// then the settings, then the tooltips, since each step needs the one before it.
		/// </summary>
		public DecisionAlgSettings([NotNull] DecisionAlgParameters defaults) {
			#region Argument Check
			if (defaults == null) throw new ArgumentNullException("defaults");
			#endregion

			// Metadata reads its default values from the given defaults object and fixes the
			// allowed range and step for each setting.
			var m = new Metadata(defaults);

			// Each assignment sets a get-only property and also yields the new setting as the
			// array element. The array and the properties therefore refer to the same objects. The
			// array order follows this initializer, not the property declaration order.
			Settings = new ISetting[] {
				DecisionTimeout = new TimeSpanSetting(m.DecisionTimeout),
				MinDecisionFrames = new IntegerSetting(m.MinDecisionFrames),
				MaxDecisionFrames = new IntegerSetting(m.MaxDecisionFrames),
				MaxAllowedUnrecognizedChars = new IntegerSetting(m.MaxAllowedUnrecognizedChars),
				SelectBestPlateForStencilStep = new BooleanSetting(m.SelectBestPlateForStencilStep),
				MaxProbDifference = new DoubleSetting(m.MaxProbDifference),
				MinDecisionThreshold = new DoubleSetting(m.MinDecisionThreshold),
				MotionTimeout = new TimeSpanSetting(m.MotionTimeout),
				MakeUnrecogDecisionByMotion = new BooleanSetting(m.MakeUnrecogDecisionByMotion),
				MinUnrecogDecisionFrames = new IntegerSetting(m.MinUnrecogDecisionFrames),
				FrameNumberFromDetectMotion = new IntegerSetting(m.FrameNumberFromDetectMotion),
				IsImproveBestResult = new BooleanSetting(m.IsImproveBestResult),
				IsImproveUnrecogSymbols = new BooleanSetting(m.IsImproveUnrecogSymbols),
				IntersectionThreshold = new DoubleSetting(m.IntersectionThreshold),
				ValueSymbolCoef = new DoubleSetting(m.ValueSymbolCoef),
				IsCoeffConfidenceEnabled = new BooleanSetting(m.IsCoeffConfidenceEnabled),
				ReductionConfidenceCoefficient = new DoubleSetting(m.ReductionConfidenceCoefficient),
			};

			// Tooltips are fetched once, from whichever locale is current at construction, and
			// stored as plain strings. DecisionTimeout is the one setting that gets no tooltip
			// here.
			MaxProbDifference.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMaxProbDifference");
			MinDecisionThreshold.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMinDecisionThreshold");
			MinDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMinDecisionFrames");
			MaxDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMaxDecisionFrames");
			// The tooltip key uses the full property name, although this setting's metadata Name
			// and display-name key are the shorter "MaxAllowedUnrecog".
			MaxAllowedUnrecognizedChars.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMaxAllowedUnrecognizedChars");
			MotionTimeout.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMotionTimeout");
			MakeUnrecogDecisionByMotion.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMakeUnrecogDecisionByMotion");
			FrameNumberFromDetectMotion.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipFrameNumberFromDetectMotion");
			MinUnrecogDecisionFrames.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipMinUnrecogDecisionFrames");
			SelectBestPlateForStencilStep.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipSelectBestPlateForStencilStep");
			IsImproveBestResult.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipIsImproveBestResult");
			IsImproveUnrecogSymbols.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipIsImproveUnrecogSymbols");
			IntersectionThreshold.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipIntersectionThreshold");
			ValueSymbolCoef.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipValueSymbolCoef");
			IsCoeffConfidenceEnabled.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipIsCoeffConfidenceEnabled");
			ReductionConfidenceCoefficient.SettingControlOptions.ToolTip = Locale.Current.GetString(LocalizationScope + "TipReductionConfidenceCoefficient");
		}

		/// <summary>
		/// The DecisionAlgParameters constructor takes its arguments in a different order from the
		/// property declarations, and the inline markers name each position. Several neighbouring
		/// arguments share a type, such as the int frame counts or the double thresholds. A swap
		/// between them would still compile and silently pass the wrong value, so keep this order
		/// matched to that constructor.
		/// </summary>
		public override DecisionAlgParameters GetSnapshot() {
			return new DecisionAlgParameters(
				/* DecisionTimeout */ DecisionTimeout.Value,
				/* MaxProbDifference */ MaxProbDifference.Value,
				/* MinDecisionThreshold */ MinDecisionThreshold.Value,
				/* MinDecisionFrames */ MinDecisionFrames.Value,
				/* MinUnrecogDecisionFrames */ MinUnrecogDecisionFrames.Value,
				/* MaxDecisionFrames */ MaxDecisionFrames.Value,
				/* MaxAllowedUnrecognizedChars */ MaxAllowedUnrecognizedChars.Value,
				/* SelectBestPlateForStencilStep */ SelectBestPlateForStencilStep.Value,
				/* MotionTimeout */ MotionTimeout.Value,
				/* MakeUnrecogDecisionByMotion */ MakeUnrecogDecisionByMotion.Value,
				/* FrameNumberFromDetectMotion */ FrameNumberFromDetectMotion.Value,
				/* IsImproveBestResult */ IsImproveBestResult.Value,
				/* IsImproveUnrecogSymbols */ IsImproveUnrecogSymbols.Value,
				/* IntersectionThreshold */ IntersectionThreshold.Value,
				/* ValueSymbolCoef */ ValueSymbolCoef.Value,
				/* IsCoeffConfidenceEnabled */ IsCoeffConfidenceEnabled.Value,
				/* ReductionConfidenceCoefficient */ ReductionConfidenceCoefficient.Value);
		}

		/// <summary>
		/// Throws ArgumentNullException for null parameters. Otherwise it copies every field into
		/// the matching setting's Value, so the settings afterwards reflect the given object rather
		/// than the construction defaults.
		/// </summary>
		public override void Fetch(DecisionAlgParameters parameters) {
			#region Argument Check
			if (parameters == null) throw new ArgumentNullException("parameters");
			#endregion
			DecisionTimeout.Value = parameters.DecisionTimeout;
			MotionTimeout.Value = parameters.MotionTimeout;
			MaxProbDifference.Value = parameters.MaxProbDifference;
			MinDecisionThreshold.Value = parameters.MinDecisionThreshold;
			MinDecisionFrames.Value = parameters.MinDecisionFrames;
			MaxDecisionFrames.Value = parameters.MaxDecisionFrames;
			MaxAllowedUnrecognizedChars.Value = parameters.MaxAllowedUnrecognizedChars;
			SelectBestPlateForStencilStep.Value = parameters.SelectBestPlateForStencilStep;
			MakeUnrecogDecisionByMotion.Value = parameters.MakeUnrecogDecisionByMotion;
			MinUnrecogDecisionFrames.Value = parameters.MinUnrecogDecisionFrames;
			FrameNumberFromDetectMotion.Value = parameters.FrameNumberFromDetectMotion;
			IsImproveBestResult.Value = parameters.IsImproveBestResult;
			IsImproveUnrecogSymbols.Value = parameters.IsImproveUnrecogSymbols;
			IntersectionThreshold.Value = parameters.IntersectionThreshold;
			ValueSymbolCoef.Value = parameters.ValueSymbolCoef;
			IsCoeffConfidenceEnabled.Value = parameters.IsCoeffConfidenceEnabled;
			ReductionConfidenceCoefficient.Value = parameters.ReductionConfidenceCoefficient;
		}

		#region Settings

		/// <summary>
		/// Interval settings carry a minimum, a maximum and a step from Metadata. Restricted bool
		/// settings carry only a default.
		/// </summary>
		[NotNull] public IIntervalSetting<TimeSpan> DecisionTimeout { get; }

		[NotNull] public IIntervalSetting<double> MaxProbDifference { get; }

		[NotNull] public IIntervalSetting<double> MinDecisionThreshold { get; }

		[NotNull] public IIntervalSetting<Int32> MinDecisionFrames { get; }

		[NotNull] public IIntervalSetting<Int32> MinUnrecogDecisionFrames { get; }

		[NotNull] public IIntervalSetting<Int32> MaxDecisionFrames { get; }

		[NotNull] public IIntervalSetting<Int32> MaxAllowedUnrecognizedChars { get; }

		[NotNull] public IRestrictedSetting<bool> SelectBestPlateForStencilStep { get; }

		[NotNull] public IIntervalSetting<TimeSpan> MotionTimeout { get; }

		[NotNull] public IRestrictedSetting<bool> MakeUnrecogDecisionByMotion { get; }

		[NotNull] public IIntervalSetting<Int32> FrameNumberFromDetectMotion { get; }

		[NotNull] public IRestrictedSetting<bool> IsImproveBestResult { get; }

		[NotNull] public IRestrictedSetting<bool> IsImproveUnrecogSymbols { get; }

		[NotNull] public IIntervalSetting<double> IntersectionThreshold { get; }

		[NotNull] public IIntervalSetting<double> ValueSymbolCoef { get; }

		[NotNull] public IRestrictedSetting<bool> IsCoeffConfidenceEnabled { get; }

		[NotNull] public IIntervalSetting<double> ReductionConfidenceCoefficient { get; }

		#endregion

		#region Nested Types

		/// <summary>
		/// Holds one metadata object per setting, built from the defaults object. It is used only
		/// to feed the setting constructors in the outer constructor.
		/// </summary>
		private class Metadata {
			[NotNull] public IntervalSettingMetadata<TimeSpan> DecisionTimeout { get; }
			[NotNull] public IntervalSettingMetadata<Int32> MinDecisionFrames { get; }
			[NotNull] public IntervalSettingMetadata<Int32> MaxDecisionFrames { get; }
			[NotNull] public IntervalSettingMetadata<Int32> MaxAllowedUnrecognizedChars { get; }
			[NotNull] public SettingMetadata<bool> SelectBestPlateForStencilStep { get; }
			[NotNull] public IntervalSettingMetadata<double> MaxProbDifference { get; }
			[NotNull] public IntervalSettingMetadata<double> MinDecisionThreshold { get; }
			[NotNull] public IntervalSettingMetadata<TimeSpan> MotionTimeout { get; }
			[NotNull] public SettingMetadata<bool> MakeUnrecogDecisionByMotion { get; }
			[NotNull] public IntervalSettingMetadata<Int32> MinUnrecogDecisionFrames { get; }
			[NotNull] public IntervalSettingMetadata<Int32> FrameNumberFromDetectMotion { get; }
			[NotNull] public SettingMetadata<bool> IsImproveBestResult { get; }
			[NotNull] public SettingMetadata<bool> IsImproveUnrecogSymbols { get; }
			[NotNull] public IntervalSettingMetadata<double> IntersectionThreshold { get; }
			[NotNull] public IntervalSettingMetadata<double> ValueSymbolCoef { get; }
			[NotNull] public SettingMetadata<bool> IsCoeffConfidenceEnabled { get; }
			[NotNull] public IntervalSettingMetadata<double> ReductionConfidenceCoefficient { get; }


			/// <summary>
			/// Rejects null defaults with ArgumentNullException. Each Name matches its property
			/// except for MaxAllowedUnrecognizedChars and MakeUnrecogDecisionByMotion, which use
			/// shorter names that also serve as their display-name keys.
			/// </summary>
			public Metadata([NotNull] DecisionAlgParameters defaults) {
				#region Argument Check
				if (defaults == null) throw new ArgumentNullException("defaults");
				#endregion

				// Allows 1 ms to 10000 ms in steps of 100 ms. The format string comes from the
				// current locale rather than the plain "{0}" used by the numeric settings.
				// SafeMode is set only here and on MotionTimeout.
				DecisionTimeout = new IntervalSettingMetadata<TimeSpan> {
					Name = "DecisionTimeout",
					DisplayNameSource = new LocalizedString(LocalizationScope + "DecisionTimeout"),
					FormatString = Locale.Current.GetString(LocalizationScope + "DecisionTimeoutStringFormat"),
					MinimumValue = Minimum.DecisionTimeout,
					MaximumValue = Maximum.DecisionTimeout,
					DefaultValue = defaults.DecisionTimeout,
					Step = TimeSpan.FromMilliseconds(100),
					SafeMode = true
				};
				// Frame count from 1 to 99. MaxDecisionFrames below has its own range of 1 to 999.
				// Nothing in this class keeps the minimum at or below the maximum.
				MinDecisionFrames = new IntervalSettingMetadata<Int32> {
					Name = "MinDecisionFrames",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MinDecisionFrames"),
					FormatString = "{0}",
					MinimumValue = Minimum.MinDecisionFrames,
					MaximumValue = Maximum.MinDecisionFrames,
					DefaultValue = defaults.MinDecisionFrames,
					Step = 1
				};
				MaxDecisionFrames = new IntervalSettingMetadata<Int32> {
					Name = "MaxDecisionFrames",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MaxDecisionFrames"),
					FormatString = "{0}",
					MinimumValue = Minimum.MaxDecisionFrames,
					MaximumValue = Maximum.MaxDecisionFrames,
					DefaultValue = defaults.MaxDecisionFrames,
					Step = 1
				};
				// Allows 0 to 10 unrecognized characters. Zero is a valid value, unlike the frame
				// counts, whose minimum is 1.
				MaxAllowedUnrecognizedChars = new IntervalSettingMetadata<Int32> {
					Name = "MaxAllowedUnrecog",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MaxAllowedUnrecog"),
					FormatString = "{0}",
					MinimumValue = Minimum.MaxAllowedUnrecognizedChars,
					MaximumValue = Maximum.MaxAllowedUnrecognizedChars,
					DefaultValue = defaults.MaxAllowedUnrecognizedChars,
					Step = 1,
				};
				// Bool settings have no range or step, only a name, a display name, a format and
				// the default taken from defaults.
				SelectBestPlateForStencilStep = new SettingMetadata<bool> {
					Name = "SelectBestPlateForStencilStep",
					DisplayNameSource = new LocalizedString(LocalizationScope + "SelectBestPlateForStencilStep"),
					FormatString = "{0}",
					DefaultValue = defaults.SelectBestPlateForStencilStep
				};
				// Range 0 to 1 in steps of 0.05, giving 21 reachable values when counted from 0.
				MaxProbDifference = new IntervalSettingMetadata<double> {
					Name = "MaxProbDifference",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MaxProbDifference"),
					FormatString = "{0}",
					MinimumValue = Minimum.MaxProbDifference,
					MaximumValue = Maximum.MaxProbDifference,
					DefaultValue = defaults.MaxProbDifference,
					Step = 0.05,
				};
				MinDecisionThreshold = new IntervalSettingMetadata<double> {
					Name = "MinDecisionThreshold",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MinDecisionThreshold"),
					FormatString = "{0}",
					MinimumValue = Minimum.MinDecisionThreshold,
					MaximumValue = Maximum.MinDecisionThreshold,
					DefaultValue = defaults.MinDecisionThreshold,
					Step = 0.05,
				};

				// Allows zero up to 600 seconds (ten minutes) in one-second steps, with a
				// localized format string like DecisionTimeout.
				MotionTimeout = new IntervalSettingMetadata<TimeSpan> {
					Name = "MotionTimeout",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MotionTimeout"),
					FormatString = Locale.Current.GetString(LocalizationScope + "MotionTimeoutStringFormat"),
					MinimumValue = Minimum.MotionTimeout,
					MaximumValue = Maximum.MotionTimeout,
					DefaultValue = defaults.MotionTimeout,
					Step = TimeSpan.FromSeconds(1),
					SafeMode = true
				};
				// Name and display-name key are "MakeUnrecogDecision", while the tooltip key in
				// the outer constructor uses "TipMakeUnrecogDecisionByMotion".
				MakeUnrecogDecisionByMotion = new SettingMetadata<bool> {
					Name = "MakeUnrecogDecision",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MakeUnrecogDecision"),
					FormatString = "{0}",
					DefaultValue = defaults.MakeUnrecogDecisionByMotion
				};
				MinUnrecogDecisionFrames = new IntervalSettingMetadata<Int32> {
					Name = "MinUnrecogDecisionFrames",
					DisplayNameSource = new LocalizedString(LocalizationScope + "MinUnrecogDecisionFrames"),
					FormatString = "{0}",
					MinimumValue = Minimum.MinUnrecogDecisionFrames,
					MaximumValue = Maximum.MinUnrecogDecisionFrames,
					DefaultValue = defaults.MinUnrecogDecisionFrames,
					Step = 1
				};
				// Bounds come from the Minimum and Maximum entries spelled
				// FrameNumberFromDetectMovement, while the property and parameter use "Motion".
				// The range is 0 to 300.
				FrameNumberFromDetectMotion = new IntervalSettingMetadata<Int32> {
					Name = "FrameNumberFromDetectMotion",
					DisplayNameSource = new LocalizedString(LocalizationScope + "FrameNumberFromDetectMotion"),
					FormatString = "{0}",
					MinimumValue = Minimum.FrameNumberFromDetectMovement,
					MaximumValue =  Maximum.FrameNumberFromDetectMovement,
					DefaultValue = defaults.FrameNumberFromDetectMotion,
					Step = 1
				};
				IsImproveBestResult = new SettingMetadata<bool> {
					Name = "IsImproveBestResult",
					DisplayNameSource = new LocalizedString(LocalizationScope + "IsImproveBestResult"),
					FormatString = "{0}",
					DefaultValue = defaults.IsImproveBestResult
				};
				IsImproveUnrecogSymbols = new SettingMetadata<bool> {
					Name = "IsImproveUnrecogSymbols",
					DisplayNameSource = new LocalizedString(LocalizationScope + "IsImproveUnrecogSymbols"),
					FormatString = "{0}",
					DefaultValue = defaults.IsImproveUnrecogSymbols
				};
				// IntersectionThreshold and ValueSymbolCoef both range from 0 to 1 in steps of
				// 0.1.
				IntersectionThreshold = new IntervalSettingMetadata<double> {
					Name = "IntersectionThreshold",
					DisplayNameSource = new LocalizedString(LocalizationScope + "IntersectionThreshold"),
					FormatString = "{0}",
					MinimumValue = Minimum.IntersectionThreshold,
					MaximumValue = Maximum.IntersectionThreshold,
					DefaultValue = defaults.IntersectionThreshold,
					Step = 0.1,
				};
				ValueSymbolCoef = new IntervalSettingMetadata<double> {
					Name = "ValueSymbolCoef",
					DisplayNameSource = new LocalizedString(LocalizationScope + "ValueSymbolCoef"),
					FormatString = "{0}",
					MinimumValue = Minimum.ValueSymbolCoef,
					MaximumValue = Maximum.ValueSymbolCoef,
					DefaultValue = defaults.ValueSymbolCoef,
					Step = 0.1,
				};
				IsCoeffConfidenceEnabled = new SettingMetadata<bool> {
					Name = "IsCoeffConfidenceEnabled",
					DisplayNameSource = new LocalizedString(LocalizationScope + "IsCoeffConfidenceEnabled"),
					FormatString = "{0}",
					DefaultValue = defaults.IsCoeffConfidenceEnabled
				};
				// Unlike every other setting, bounds and default are literals here, not Minimum,
				// Maximum or defaults. The metadata default is 0.9 whatever
				// defaults.ReductionConfidenceCoefficient holds. The float literals widen to
				// double, so 0.1f becomes about 0.10000000149 and 0.9f about 0.89999997616.
				ReductionConfidenceCoefficient = new IntervalSettingMetadata<double> {
					Name = "ReductionConfidenceCoefficient",
					DisplayNameSource = new LocalizedString(LocalizationScope + "ReductionConfidenceCoefficient"),
					FormatString = "{0}",
					MinimumValue = 0.1f,
					MaximumValue = 1,
					DefaultValue = 0.9f,
					Step = 0.05,
				};
			}
		}

		/// <summary>
		/// Lower bounds for the interval settings. Two TimeSpan bounds are static readonly because
		/// TimeSpan cannot be const. ReductionConfidenceCoefficient has no entry here.
		/// </summary>
		private static class Minimum {

			public static readonly TimeSpan DecisionTimeout = TimeSpan.FromMilliseconds(1);
			
			public const double MinDecisionThreshold = 0;

			public const Int32 MinDecisionFrames = 1;

			public const Int32 MaxDecisionFrames = 1;

			public const Int32 MaxAllowedUnrecognizedChars = 0;

			public const Int32 MinUnrecogDecisionFrames = 1;

			public static readonly TimeSpan MotionTimeout = TimeSpan.Zero;

			public const double MaxProbDifference = 0;

			public const Int32 FrameNumberFromDetectMovement = 0;

			public const double IntersectionThreshold = 0;

			public const double ValueSymbolCoef = 0;


		}

		/// <summary>
		/// Upper bounds paired by name with Minimum. DecisionTimeout's 10000 ms is 10 s, and
		/// MotionTimeout's 600 s is 10 minutes.
		/// </summary>
		private static class Maximum {
			public static readonly TimeSpan DecisionTimeout = TimeSpan.FromMilliseconds(10000);

			public const double MinDecisionThreshold = 1;

			public const Int32 MinDecisionFrames = 99;

			public const Int32 MaxDecisionFrames = 999;

			public const Int32 MaxAllowedUnrecognizedChars = 10;

			public const Int32 MinUnrecogDecisionFrames = 300;

			public static readonly TimeSpan MotionTimeout = TimeSpan.FromSeconds(600);

			public const Int32 FrameNumberFromDetectMovement = 300;

			public const double MaxProbDifference = 1;

			public const double IntersectionThreshold = 1;

			public const double ValueSymbolCoef = 1;
		}

		#endregion
	}
}

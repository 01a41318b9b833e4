/*
 * Edits part of a processing unit's algorithm configuration held by a
 * ProcessUnitConfigurationContext. The constructor fills the drop-down lists with localized enum
 * items, narrowing them in a 32-bit process. It takes spin-box limits and checkbox defaults from
 * the context's settings objects, and it hides either the advanced group or the composite panel
 * depending on context.IsAdvanced. InternalUpdateControl and InternalSetDefaults load a current or
 * default snapshot into the controls through UpdateControls. InternalApply builds each parameter
 * object from the controls, copying every field not shown here from the context's current
 * parameters, and stores all six objects as one snapshot. Every change handler ends in Modify.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup.Settings;
using Dalledor.Setup;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using Recar2.Core;
using Recar2.Core.UI;
using Recar2.UI;

namespace Recar2.Controls
{
    // 004's enums of the same names in namespace Recar2 would hide the algorithms' ones here.
    using ProcessingStrategy = Recar2.Algorithms.ProcessingStrategy;
    using RecognitionMethod = Recar2.Algorithms.RecognitionMethod;
    using VehicleDetectionType = Recar2.Algorithms.VehicleDetectionType;
    using ZoneSearchMethod = Recar2.Algorithms.ZoneSearchMethod;

    internal sealed partial class GeneralAlgSetup : CommonSetupControl
    {
        /// <summary>
        /// Both the source and the destination of all settings; each Get...Parameters method also
        /// reads the fields it does not edit from here, so those keep their current values on
        /// apply.
        /// </summary>
        private readonly ProcessUnitConfigurationContext _context;

        /// <summary>
        /// Lets the base class offer defaults, which InternalSetDefaults loads into the controls
        /// only; nothing reaches the context until InternalApply runs.
        /// </summary>
        public override bool SupportsSetDefaults => true;

        /// <summary>
        /// One static scope serves the control texts, the tooltip, the time format string and the
        /// tab caption.
        /// </summary>
        [NotNull]
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.GeneralAlgSetup");

        #region Ctor

        public GeneralAlgSetup(ProcessUnitConfigurationContext context)
        {
            // Checked first, because the rest of the constructor reads settings from the context.
            Verify.Argument.IsNotNull(context, nameof(context));

            _context = context;
            // The controls exist only after this call, so every statement below depends on it
            // running first.
            InitializeComponent();

            this.Localize(LocalizationScope);

            // UpdateControls selects entries with GetItem(Locale.Current) and the Get...Parameters
            // methods read them back with ToEnum, so these lists are the full set of values a user
            // can choose.
            _cmbZoneSearchMethod.DataSource = Enums.GetItems<ZoneSearchMethod>(Locale.Current);
            _cmbBlockFromDecision.DataSource = Enums.GetItems<BlockByPrevDecisionMode>(Locale.Current);
            // In a 32-bit process the YoloLocalization strategy is left out. Only listed items can be
            // selected, and so only they can be applied.
            _cmbLocalizationStrategy.DataSource = Environment.Is64BitProcess
                ? Enums.GetItems<LocalizationStrategy>(Locale.Current)
                : Enums
                    .GetItems<LocalizationStrategy>(Locale.Current)
                    .Where(item => item.Value != LocalizationStrategy.YoloLocalization)
                    .ToArray();

            // In a 32-bit process Standard is the only recognition method offered.
            _cmbRecognitionMethod.DataSource = Environment.Is64BitProcess
                ? Enums.GetItems<RecognitionMethod>(Locale.Current)
                : Enums
                    .GetItems<RecognitionMethod>(Locale.Current)
                    .Where(item => item.Value == RecognitionMethod.Standard)
                    .ToArray();

            // In a 32-bit process MotionDetectionStrategy is the only detection type offered.
            _cbxDetectionStrategy.DataSource = Environment.Is64BitProcess
                ? Enums.GetItems<VehicleDetectionType>(Locale.Current)
                : Enums
                    .GetItems<VehicleDetectionType>(Locale.Current)
                    .Where(item => item.Value == VehicleDetectionType.MotionDetectionStrategy)
                    .ToArray();

            _trkProbabilityThreshold.BackColor = UIUtils.TrackBarOnTabBackColor;

            // The Ms and Sec variants match the units the spin boxes show: DecisionTimeout is in
            // milliseconds and MotionTimeout in seconds, matching the TotalMilliseconds and
            // TotalSeconds conversions in UpdateControls and GetDecisionAlgParameters.
            DecisionAlgSettings decisionAlgSettings = context.GetDecisionAlgSettings();
            decisionAlgSettings.DecisionTimeout.SetupControlInMs(_txtDecisionTimeout);
            decisionAlgSettings.MotionTimeout.SetupControlInSec(_txtMotionTimeout);
            decisionAlgSettings.MinDecisionFrames.SetupControl(_txtMinFrames);
            decisionAlgSettings.MaxDecisionFrames.SetupControl(_txtMaxFrames);
            decisionAlgSettings.FrameNumberFromDetectMotion.SetupControl(_txtFrameNumberFromDetectMotion);
            decisionAlgSettings.MaxAllowedUnrecognizedChars.SetupControl(_txtMaxAllowedUnrecognizedChars);
            decisionAlgSettings.MinUnrecogDecisionFrames.SetupControl(_txtMinUnrecogDecisionFrames);
            decisionAlgSettings.MaxProbDifference.SetupControl(_txtMaxProbabilityDifference);

            // Checkboxes only receive their default state here; Checked itself is set later from a
            // snapshot.
            _chkMakeUnrecogDecision.DefaultChecked = decisionAlgSettings.MakeUnrecogDecisionByMotion.Default;

            ProcessUnitSettings processUnitSettings = context.GetProcessUnitSettings();
            processUnitSettings.FrameQueueSize.SetupControl(_txtFrameQueueSize);

            DecisionHelperSettings decisionHelperSettings = context.GetDecisionHelperSettings();
            _chkIgnoreMovementDirection.DefaultChecked = decisionHelperSettings.IgnoreMovementDirection.Default;
            _chkKnownPlateListEnabled.DefaultChecked = decisionHelperSettings.KnownPlateListEnabled.Default;
            // FrozenBlockEnabled's default comes from the process unit settings, not from the
            // decision helper settings used by the two lines above.
            _chkFrozenIsBlock.DefaultChecked = processUnitSettings.FrozenBlockEnabled.Default;

            context.GetKnownPlatesSettings().MinSimilarity.SetupControl(_txtMinPlateSimilarity);

            // The picker holds a TimeSpan as an offset from DateTimePicker.MinimumDateTime, which
            // starts at midnight, and reads it back through TimeOfDay. For example, 90 s is stored
            // as MinimumDateTime plus 00:01:30 and reads back as 00:01:30. That round trip holds
            // only for spans under one day. MinDate and MaxDate turn DecisionKeepTimeout's Minimum
            // and Maximum into the picker's range.
            _dtDecisionKeepTimeout.Format = DateTimePickerFormat.Custom;
            _dtDecisionKeepTimeout.CustomFormat = Locale.Current.GetString(LocalizationScope + "TimeFormat");
            _dtDecisionKeepTimeout.MinDate = DateTimePicker.MinimumDateTime.Add(processUnitSettings.DecisionKeepTimeout.Minimum);
            _dtDecisionKeepTimeout.MaxDate = DateTimePicker.MinimumDateTime.Add(processUnitSettings.DecisionKeepTimeout.Maximum);

            SetTooltips();

            Text = Locale.Current.GetString(LocalizationScope + "GeneralAlgSetupTab");

            // The advanced group sits above the composite panel. In the basic view the panel moves
            // up into the group's place and the control loses the group's height; at design size
            // that is 743 - 160 = 583. Otherwise the bottom panel is hidden and the control loses
            // its height, giving 743 - 88 = 655. BoundsSpecified.Height makes SetBounds ignore the
            // three zeros.
            if (!context.IsAdvanced)
            {
                _grpAdvanced.Visible = false;
                _pnlComposite.Location = _grpAdvanced.Location;
                SetBounds(0, 0, 0, Height - _grpAdvanced.Height, BoundsSpecified.Height);
            }
            else
            {
                _pnlComposite.Visible = false;
                SetBounds(0, 0, 0, Height - _pnlComposite.Height, BoundsSpecified.Height);
            }
        }

        #endregion

        #region private

        private void SetTooltips()
        {
            _tooltip.SetLocalizedToolTip(_dtDecisionKeepTimeout, LocalizationScope, "DecisionKeepTimeoutTooltip");
        }

        /// <summary>
        /// Refreshes the controls from the context's current snapshot.
        /// </summary>
        protected override void InternalUpdateControl()
        {
            UpdateControls(_context.GetSnapshot());
        }

        /// <summary>
        /// Assigning these values raises the controls' change events, so the handlers below also
        /// run during a refresh and call Modify.
        /// </summary>
        private void UpdateControls(ProcessUnitConfigurationContext.Parameters p)
        {
            UpdateControls(p.DecisionHelper);

            _txtFrameQueueSize.Value = p.ProcessUnit.FrameQueueSize;
            _cmbBlockFromDecision.SelectedItem = p.ProcessUnit.BlockByPrevDecisionMode.GetItem(Locale.Current);
            _dtDecisionKeepTimeout.Value = DateTimePicker.MinimumDateTime.Add(p.ProcessUnit.DecisionKeepTimeout);
            _chkDirectionBlockUp.Checked = p.ProcessUnit.BlockUp;
            _chkDirectionBlockDown.Checked = p.ProcessUnit.BlockDown;
            _chkDirectionBlockUndefined.Checked = p.ProcessUnit.BlockUndefined;
            _chkFrozenIsBlock.Checked = p.ProcessUnit.FrozenBlockEnabled;

            _txtMotionTimeout.Value = (decimal)p.DecisionAlg.MotionTimeout.TotalSeconds;

            _chkMakeUnrecogDecision.Checked = p.DecisionAlg.MakeUnrecogDecisionByMotion;
            _txtFrameNumberFromDetectMotion.Value = p.DecisionAlg.FrameNumberFromDetectMotion;
            _txtMinDecisionThreashold.Text = p.DecisionAlg.MinDecisionThreshold.ToString("0.00");
            // Maps a threshold in 0..1 onto the track range, which the designer sets to 0..1000.
            // For example, 0.7 gives 0 + 0.7 * 1000 = 700. The int cast truncates, so 0.7009 also
            // lands on 700.
            _trkProbabilityThreshold.Value = (int)(_trkProbabilityThreshold.Minimum + p.DecisionAlg.MinDecisionThreshold * (_trkProbabilityThreshold.Maximum - _trkProbabilityThreshold.Minimum));
            _txtDecisionTimeout.Value = (decimal)p.DecisionAlg.DecisionTimeout.TotalMilliseconds;
            _txtMaxFrames.Value = p.DecisionAlg.MaxDecisionFrames;
            _txtMinFrames.Value = p.DecisionAlg.MinDecisionFrames;
            _txtMaxAllowedUnrecognizedChars.Value = p.DecisionAlg.MaxAllowedUnrecognizedChars;
            _txtMaxProbabilityDifference.Value = (decimal)p.DecisionAlg.MaxProbDifference;
            _txtMinUnrecogDecisionFrames.Value = p.DecisionAlg.MinUnrecogDecisionFrames;

            _cmbZoneSearchMethod.SelectedItem = p.RecogStencilAlg.ZoneSearchMethod.GetItem(Locale.Current);

            _cmbLocalizationStrategy.SelectedItem = p.CompositeAlg.ProcessingStrategy.Localization.GetItem(Locale.Current);
            _cmbRecognitionMethod.SelectedItem = p.CompositeAlg.RecognitionMethod.GetItem(Locale.Current);
            _cbxDetectionStrategy.SelectedItem = p.CompositeAlg.VehicleDetectionStrategy.VehicleDetectionType.GetItem(Locale.Current);

            _txtMinPlateSimilarity.Value = (decimal)p.KnownPlatesAlgorithm.MinSimilarity;

            // Set directly because CheckedChanged, and with it the handler that normally syncs
            // this, does not fire when the checkbox already holds the new value.
            _grpMakeUnrecogDecision.Enabled = _chkMakeUnrecogDecision.Checked;
        }

        /// <summary>
        /// Overload for the two checkboxes backed by decision helper parameters.
        /// </summary>
        private void UpdateControls(DecisionHelperParameters parameters)
        {
            _chkIgnoreMovementDirection.Checked = parameters.IgnoreMovementDirection;
            _chkKnownPlateListEnabled.Checked = parameters.KnownPlateListEnabled;
        }

        /// <summary>
        /// Each Get... method follows the same pattern: it starts from the source's current
        /// parameters and replaces only the fields this control edits. Here DecisionHistoryLength
        /// is carried over unchanged.
        /// </summary>
        private DecisionHelperParameters GetDecisionHelperParameters()
        {
            DecisionHelperParameters p = _context.DecisionHelperParametersSource.Parameters;
            return new DecisionHelperParameters
            (
                ignoreMovementDirection: _chkIgnoreMovementDirection.Checked,
                decisionHistoryLength: p.DecisionHistoryLength,
                knownPlateListEnabled: _chkKnownPlateListEnabled.Checked
            );
        }

        private ProcessUnitParameters GetProcessUnitParameters()
        {
            ProcessUnitParameters p = _context.ProcessUnitParametersSource.Parameters;
            // Motion detection, image copying and the frozen-plate counters are not shown in this
            // control and pass through from the current parameters.
            return new ProcessUnitParameters
            (
                motionDetectMethod: p.MotionDetectMethod,
                decisionKeepTimeout: _dtDecisionKeepTimeout.Value.TimeOfDay,
                frameQueueSize: (int)_txtFrameQueueSize.Value,
                isCopyImagesInMotionsFrames: p.IsCopyImagesInMotionsFrames,
                blockByPrevDecisionMode: _cmbBlockFromDecision.SelectedItem.ToEnum<BlockByPrevDecisionMode>(),
                blockUp: _chkDirectionBlockUp.Checked,
                blockDown: _chkDirectionBlockDown.Checked,
                blockUndefined: _chkDirectionBlockUndefined.Checked,
                frozenBlockEnabled: _chkFrozenIsBlock.Checked,
                frozenCounter: p.FrozenCounter,
                frozenPlateZoneIntersection: p.FrozenPlateZoneIntersection
            );
        }

        private DecisionAlgParameters GetDecisionAlgParameters()
        {
            DecisionAlgParameters p = _context.DecisionAlgParametersSource.Parameters;
            // The threshold is the inverse of the mapping in UpdateControls: a track value of 700
            // gives (700 - 0) / (1000 - 0) = 0.7. OnScroll uses the same formula for its label.
            return new DecisionAlgParameters
                (
                    decisionTimeout: TimeSpan.FromMilliseconds((double)_txtDecisionTimeout.Value),
                    maxProbDifference: (double)_txtMaxProbabilityDifference.Value,
                    minDecisionThreshold: (double)(_trkProbabilityThreshold.Value - _trkProbabilityThreshold.Minimum) / (double)(_trkProbabilityThreshold.Maximum - _trkProbabilityThreshold.Minimum),
                    minDecisionFrames: (int)_txtMinFrames.Value,
                    minUnrecogDecisionFrames: (int)_txtMinUnrecogDecisionFrames.Value,
                    maxDecisionFrames: (int)_txtMaxFrames.Value,
                    maxAllowedUnrecognizedChars: (int)_txtMaxAllowedUnrecognizedChars.Value,
                    selectBestPlateForStencilStep: p.SelectBestPlateForStencilStep,
                    motionTimeout: TimeSpan.FromSeconds((double)_txtMotionTimeout.Value),
                    makeUnrecogDecisionByMotion: _chkMakeUnrecogDecision.Checked,
                    frameNumberFromDetectMotion: (int)_txtFrameNumberFromDetectMotion.Value,
                    isImproveBestResult: p.IsImproveBestResult,
                    isImproveUnrecogSymbols: p.IsImproveUnrecogSymbols,
                    intersectionThreshold: p.IntersectionThreshold,
                    valueSymbolCoef: p.ValueSymbolCoef,
                    isCoeffConfidenceEnabled: p.IsCoeffConfidenceEnabled,
                    reductionConfidenceCoefficient: p.ReductionConfidenceCoefficient
                );
        }

        /// <summary>
        /// Only the zone search method is taken from the control; all plate-size, symbol and
        /// brightness fields are copied.
        /// </summary>
        private RecogStencilAlgParameters GetRecogStencilAlgParameters()
        {
            RecogStencilAlgParameters p = _context.RecogStencilAlgParametersSource.Parameters;

            return new RecogStencilAlgParameters
                (
                    localizationBrightStep: p.LocalizationBrightStep,
                    firstGoodModelOut: p.FirstGoodModelOut,
                    zoneSearchMethod: _cmbZoneSearchMethod.SelectedItem.ToEnum<ZoneSearchMethod>(),
                    minPlateWidth: p.MinPlateWidth,
                    maxPlateWidth: p.MaxPlateWidth,
                    minPlateHeight: p.MinPlateHeight,
                    maxPlateHeight: p.MaxPlateHeight,
                    symbolProperties: p.SymbolProperties,
                    minAllowRecogSymbolCount: p.MinAllowRecogSymbolCount,
                    maxAllowUnrecogSymbolCount: p.MaxAllowUnrecogSymbolCount,
                    symbolRecogMinProbability: p.SymbolRecogMinProbability,
                    segmKdx: p.SegmKDX,
                    segmKdy: p.SegmKDY,
                    replaceStencilSymbPosition: p.ReplaceStencilSymbPosition,
                    thSymbolsIntersection: p.ThSymbolsIntersection,
                    recognitionBrightStep: p.RecognitionBrightStep,
                    recognTryRecoveryPlateNeuro: p.RecognTryRecoveryPlateNeuro
                );
        }

        /// <summary>
        /// The similarity spin box is limited to 0..1 in the designer, so the value passed here
        /// stays in that range.
        /// </summary>
        private KnownPlatesAlgorithmParameters GetKnownPlatesAlgorithmParameters()
        {
            KnownPlatesAlgorithmParameters p = _context.KnownPlatesAlgorithmParametersSource.Parameters;
            return new KnownPlatesAlgorithmParameters
                (
                    minSimilarity: (double)_txtMinPlateSimilarity.Value,
                    maxShift: p.MaxShift
                );
        }

        /// <summary>
        /// A new ProcessingStrategy is built from the chosen localization and the current
        /// ImageResizing. VehicleDetectionStrategy is rebuilt from the selected detection type
        /// alone.
        /// </summary>
        private CompositeAlgorithmParameters GetCompositeAlgorithmParameters()
        {
            CompositeAlgorithmParameters p = _context.CompositeAlgParametersSource.Parameters;

            return new CompositeAlgorithmParameters
                (
                    isVehicleTypeClassificationEnabled: p.IsVehicleTypeClassificationEnabled,
                    isSpecialTransportClassificationEnabled: p.IsSpecialTransportClassificationEnabled,
                    processingStrategy: new ProcessingStrategy
                    (
                        localization: _cmbLocalizationStrategy.SelectedItem.ToEnum<LocalizationStrategy>(),
                        imageResizing: p.ProcessingStrategy.ImageResizing
                    ),
                    vehicleDetectionStrategy: new VehicleDetectionStrategy
                    (
                        _cbxDetectionStrategy.SelectedItem.ToEnum<VehicleDetectionType>()
                    ),
                    allowedUnrecognizedSymbolCount: p.AllowedUnrecognizedSymbolCount,
                    usePlateSizeSpecifiedLimitsInRecognitionStage: p.UsePlateSizeSpecifiedLimitsInRecognitionStage,
                    recognitionMethod: _cmbRecognitionMethod.SelectedItem.ToEnum<RecognitionMethod>(),
                    isInvertingColorsOnLprNet: p.IsInvertingColorsOnLPRNet,
                    quadWarpType: p.QuadWarpType,
                    confidenceCalcType: p.ConfidenceCalcType
                );
        }

        /// <summary>
        /// Builds all six parameter objects and stores them together in one snapshot. This method
        /// always returns true.
        /// </summary>
        protected override bool InternalApply()
        {
            _context.SetSnapshot(new ProcessUnitConfigurationContext.Parameters(GetDecisionHelperParameters(),
                                                                GetProcessUnitParameters(),
                                                                GetDecisionAlgParameters(),
                                                                GetRecogStencilAlgParameters(),
                                                                GetCompositeAlgorithmParameters(),
                                                                GetKnownPlatesAlgorithmParameters()));

            return true;
        }

        /// <summary>
        /// Loads the default snapshot into the controls only; the defaults take effect when
        /// InternalApply runs.
        /// </summary>
        protected override void InternalSetDefaults()
        {
            UpdateControls(_context.GetDefaultsSnapshot());
        }

        /// <summary>
        /// Bound to both Scroll and ValueChanged, so the label follows dragging as well as values
        /// set by UpdateControls. It shows two decimals, so track value 705 reads "0.71".
        /// </summary>
        private void OnScroll(object sender, EventArgs a)
        {
            double val = (double)(_trkProbabilityThreshold.Value - _trkProbabilityThreshold.Minimum) / (double)(_trkProbabilityThreshold.Maximum - _trkProbabilityThreshold.Minimum);
            _txtMinDecisionThreashold.Text = val.ToString("0.00");

            Modify();
        }

        /// <summary>
        /// One handler serves ValueChanged, KeyDown and KeyPress through delegate contravariance,
        /// since KeyEventArgs and KeyPressEventArgs derive from EventArgs. The key events report
        /// typing before a spin box commits its value.
        /// </summary>
        private void SettingsChanged(object sender, EventArgs a)
        {
            Modify();
        }

        /// <summary>
        /// Keeps the unrecognized-decision group usable only while its checkbox is checked.
        /// </summary>
        private void _chkMakeUnrecogDecisionByMotion_CheckedChanged(object sender, EventArgs args)
        {
            _grpMakeUnrecogDecision.Enabled = _chkMakeUnrecogDecision.Checked;
            Modify();
        }

        /// <summary>
        /// Only reports the change; the chosen strategy is read again in
        /// GetCompositeAlgorithmParameters.
        /// </summary>
        private void OnLocalizationStrategyChanged(object sender, EventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// Only reports the change; the chosen detection type is read again in
        /// GetCompositeAlgorithmParameters.
        /// </summary>
        private void OnDetectionStrategyChanged(object sender, EventArgs e)
        {
            Modify();
        }

        #endregion
    }
}

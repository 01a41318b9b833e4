/*
 * Settings page for the OpenVINO vehicle-detection parameters stored in a
 * ProcessUnitConfiguration, edited through six numeric spinners. The stored parameters are read
 * through CreateSettings, which wraps them in a settings object. The constructor binds each
 * setting to its spinner, UpdateControl copies values into the spinners, and InternalApply copies
 * spinner values back and replaces the stored parameters with a snapshot. InternalSetDefaults
 * reuses UpdateControl with the built-in defaults. Each maximum spinner caps its minimum partner,
 * both on load and whenever the maximum changes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Recar2.Algorithms;
using Recar2.Core.UI;

namespace Recar2.Core.UI.Controls
{
    internal partial class VehicleDetectionSetupControl : CommonSetupControl
    {
        #region Fields and properties

        /// <summary>
        /// Its CompositeConfiguration's vehicle-detection Parameters are both the source read on
        /// update and the target replaced on apply.
        /// </summary>
        private readonly ProcessUnitConfiguration _configuration;

        private static LocalizationScope LocalizationScope { get; } =
            new("Recar2.Core.VehicleDetection");

        #endregion
        #region Construction

        public VehicleDetectionSetupControl(ProcessUnitConfiguration configuration)
        {
            Verify.Argument.IsNotNull(configuration, nameof(configuration));

            _configuration = configuration;

            InitializeComponent();
            // Runs after InitializeComponent so the child controls already exist when the page is
            // localized.
            this.Localize(LocalizationScope);
            Font = SystemFonts.MessageBoxFont;

            Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("VehicleDetectionTab"));

            // The settings object is built here only so each setting can configure its spinner
            // through SetupControl; values are loaded into the spinners by UpdateControl.
            Algorithms.Settings.VehicleDetectionAlgorithmSettings settings = CreateSettings(
                _configuration.CompositeConfiguration.OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters);

            settings.DetectEveryFrame.SetupControl(_numDetectEveryFrame);
            settings.MinimumDetectedFrames.SetupControl(_numMinDetectFrames);
            settings.MaximumDetectedFrames.SetupControl(_numMaxDetectFrames);
            settings.MinimumLostFrames.SetupControl(_numMinLostFrames);
            settings.MaxLostFrames.SetupControl(_numMaxLostFrames);
            settings.MinimumThresholdСonfidence.SetupControl(_txtCoefMinThreshold);
        }

        #endregion
        #region Helper methods

        /// <summary>
        /// Returns a new settings object filled from the parameters by Fetch, so callers never
        /// share or modify each other's instance.
        /// </summary>
        private static Algorithms.Settings.VehicleDetectionAlgorithmSettings CreateSettings(
            VehicleDetectionAlgorithmParameters parameters)
        {
            Algorithms.Settings.VehicleDetectionAlgorithmSettings settings =
                new Algorithms.Settings.VehicleDetectionAlgorithmSettings();

            settings.Fetch(parameters);

            return settings;
        }

        #endregion
        #region CommonSetupControl methods

        public override bool SupportsSetDefaults => true;

        protected override void InternalUpdateControl()
        {
            UpdateControl(
                _configuration.CompositeConfiguration.OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters);
        }

        /// <summary>
        /// Fills the spinners from any parameters object, either the stored ones or the defaults.
        /// </summary>
        private void UpdateControl(VehicleDetectionAlgorithmParameters parameters)
        {
            Algorithms.Settings.VehicleDetectionAlgorithmSettings
                settings = CreateSettings(parameters);

            _numDetectEveryFrame.Value = settings.DetectEveryFrame.Value;
            _numMaxDetectFrames.Value = settings.MaximumDetectedFrames.Value;
            // The maximum is set first so the minimum can be clamped to it: stored min 5 and max 3
            // put 3 in the min spinner and limit it to 3. If the max spinner's value changes, its
            // ValueChanged handler also clamps and calls Modify.
            _numMinDetectFrames.Value = Math.Min(
                settings.MinimumDetectedFrames.Value, _numMaxDetectFrames.Value);
            _numMinDetectFrames.Maximum = _numMaxDetectFrames.Value;

            _numMaxLostFrames.Value = settings.MaxLostFrames.Value;
            _numMinLostFrames.Value = Math.Min(settings.MinimumLostFrames.Value, _numMaxLostFrames.Value);
            _numMinLostFrames.Maximum = _numMaxLostFrames.Value;

            _txtCoefMinThreshold.Value = (decimal)settings.MinimumThresholdСonfidence.Value;
        }

        /// <summary>
        /// Starts from the stored parameters rather than the defaults, overwrites the six edited
        /// values, and always reports success.
        /// </summary>
        protected override bool InternalApply()
        {
            Algorithms.Settings.VehicleDetectionAlgorithmSettings
                settings = CreateSettings(
                    _configuration.CompositeConfiguration.OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters);

            settings.DetectEveryFrame.Value = (int)_numDetectEveryFrame.Value;
            settings.MinimumDetectedFrames.Value = (int)_numMinDetectFrames.Value;
            settings.MaximumDetectedFrames.Value = (int)_numMaxDetectFrames.Value;
            settings.MinimumLostFrames.Value = (int)_numMinLostFrames.Value;
            settings.MaxLostFrames.Value = (int)_numMaxLostFrames.Value;
            settings.MinimumThresholdСonfidence.Value = (double)_txtCoefMinThreshold.Value;

            // The whole Parameters object is replaced by a snapshot instead of being mutated in
            // place.
            _configuration.CompositeConfiguration.OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters =
                settings.GetSnapshot();

            return true;
        }

        protected override void InternalSetDefaults()
        {
            // Only the spinners change here; the configuration is updated when InternalApply runs.
            UpdateControl(VehicleDetectionAlgorithmParameters.Defaults);
        }

        /// <summary>
        /// Shared handler for the spinners that have no dependent partner; it only marks the page
        /// modified.
        /// </summary>
        private void OnModified(object sender, EventArgs e)
        {
            Modify();
        }

        private void _numMaxDetectFrames_ValueChanged(object sender, EventArgs e)
        {
            // With min 4 and the maximum lowered to 2, the min value and its Maximum both become 2
            // before the page is marked modified.
            _numMinDetectFrames.Value = Math.Min(_numMinDetectFrames.Value, _numMaxDetectFrames.Value);
            _numMinDetectFrames.Maximum = _numMaxDetectFrames.Value;

            Modify();
        }

        private void _numMaxLostFrames_ValueChanged(object sender, EventArgs e)
        {
            // Same clamping as for the detected-frame pair, applied to the lost-frame pair.
            _numMinLostFrames.Value = Math.Min(_numMinLostFrames.Value, _numMaxLostFrames.Value);
            _numMinLostFrames.Maximum = _numMaxLostFrames.Value;

            Modify();
        }

        #endregion
    }
}

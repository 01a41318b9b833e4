/*
 * Settings panel for the video downsampling algorithm, with switches for downsampling, smoothing
 * and contrast and a smoothing coefficient. It edits a clone of the algorithm's configuration.
 * InternalUpdateControl re-clones it from the algorithm, InternalSetDefaults resets only the
 * clone, and InternalApply copies the controls into the clone and gives the algorithm another
 * Clone(). ShowConfiguration fills the controls for both update and defaults. Every control
 * change, and any key press in the coefficient box, calls Modify.
 */
using System;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Settings;
using Dalledor.Setup;

namespace Dalledor.IPL
{
    /// <summary>
    /// Класс настроек алгоритма уменьшения видео.
    /// </summary>
    internal partial class SetupDownSampleVideoAlg : CommonSetupControl
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// Алгоритм для настройки.
        /// </summary>
        private readonly VideoDownSampleAlg _alg;

        /// <summary>
        /// Not readonly because InternalUpdateControl replaces it with a fresh clone.
        /// </summary>
        private VideoDownSampleAlgConfiguration _configuration;

        /// <summary>
        /// Возвращает является ли возможным использование настроек по умолчанию.
        /// </summary>
        public override bool SupportsSetDefaults => true;

        public SetupDownSampleVideoAlg(VideoDownSampleAlg alg)
        {
            InitializeComponent();
            _alg = alg;
            _cmbDawnSampleTimes.SelectedItem = "Не уменьшать";
            Text = @"Уменьшение и сглаживание";
            _configuration = _alg.Configuration.Clone();
        }

        protected override void InternalUpdateControl()
        {
            try
            {
                // Re-cloning discards edits that were not applied; a non-critical failure is
                // logged and leaves the controls as they were.
                _configuration = _alg.Configuration.Clone();
                ShowConfiguration();
            }
            catch (Exception ex) when (!ExceptionExtensions.IsCritical(ex))
            {
                Log.Warn(@"Updated fail.", ex);
            }
        }

        protected override void InternalSetDefaults()
        {
            _configuration.SetDefaults();
            ShowConfiguration();
        }

        /// <summary>
        /// Shows the panel's own configuration copy in the controls, without cloning the
        /// algorithm's configuration again.
        /// </summary>
        private void ShowConfiguration()
        {
            _chNeedDownSample.Checked = _configuration.IsDownsampleEnabled;
            _chkSmoothing.Checked = _configuration.IsNeedSmoothing;
            _chkContrast.Checked = _configuration.IsNeedContrast;
            // The value must lie in the designer range 1..20 or NumericUpDown throws; when called
            // from InternalUpdateControl that ends in the catch.
            _numSmoothKoef.Value = _configuration.SmoothCoef;
        }

        protected override bool InternalApply()
        {
            _configuration.IsDownsampleEnabled = _chNeedDownSample.Checked;
            _configuration.IsNeedSmoothing = _chkSmoothing.Checked;
            _configuration.IsNeedContrast = _chkContrast.Checked;
            _configuration.SmoothCoef = Convert.ToInt32(_numSmoothKoef.Value);
            _alg.Configuration = _configuration.Clone();

            return true;
        }

        private void OnModify(object sender, EventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// ValueChanged fires only once typed text is committed, so key presses call Modify at
        /// once.
        /// </summary>
        private void _numSmoothKoef_KeyDown(object sender, KeyEventArgs e)
        {
            this.Modify();
        }
    }
}

/*
 * Shows the trial status of the dongle when the form loads and activates the trial when the button
 * is clicked. All protection work is delegated to the Core passed in. The proxy text boxes are
 * enabled only while the checkbox is checked, and their text is passed on only then.
 */
namespace Recar2.ActivateTrial
{
    using System;
    using System.Windows.Forms;

    using Dalledor;
    using Dalledor.AppUtility;
    using Dalledor.Diagnostics;
    using Dalledor.Diagnostics.Logs;
    using Dalledor.Verify;
    using Recar2.ActivateTrial.Properties;

    internal partial class MainForm : Form
    {
        #region Static Fields
        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        #endregion

        #region Fields

        private readonly Core _core;

        #endregion

        #region Ctors and Dtor

        /// <summary>
        /// core must not be null. The form never disposes it; Program does that after the form
        /// closes.
        /// </summary>
        public MainForm(Core core)
        {
            Argument.IsNotNull(core, "core");

            this._core = core;
            this.InitializeComponent();
        }

        #endregion

        #region Event Handling

        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                if (_core.TryFoundTrialGuardant())
                {
                    TimeSpan expired = _core.Expired;
                    // A zero Expired is shown as expired, including the case where
                    // TryFoundTrialGuardant returned true without reading a limit. Days truncates,
                    // so 10 days and 5 hours shows "Trial left 10 days".
                    _txtDongleStatus.Text = expired == TimeSpan.Zero ? "Trial is expired" : $"Trial left {expired.Days} days";
                }
                else
                {
                    _txtDongleStatus.Text = "Trial not activated";
                }
            }
            catch (Exception exc) when (exc.IsCritical() == false)
            {
                // Non-critical errors are reported in a dialog and the form stays open.
                Log.Error(@"Fatal error.", exc);
                using (var errForm = new ExceptionForm(exc)) errForm.ShowDialog();
            }
        }

        private void _btnActivate_Click(object sender, EventArgs e)
        {
            // The cursor is reset before each error dialog and again in finally. On success the
            // wait cursor stays until the dialog is closed.
            Cursor = Cursors.WaitCursor;
            try
            {
                // Null is passed when the proxy is off, even if the text boxes still hold text.
                var proxyName = _chkEnableProxy.Checked ? _txtProxyName.Text : null;
                var proxyPassword = _chkEnableProxy.Checked ? _txtProxyPassword.Text : null;
                _core.ActivateTrial(proxyName, proxyPassword);

                using (var  res = new ExceptionForm(@"Trial is activated!", @"Trial is success activated.") {  Style = ExceptionFormStyle.Information }) 
                    res.ShowDialog();
            }
            catch (ProtectionException exc) when (exc.ErrorCode == ProtectionErrorCode.ActivationExpired)
            {
                // This handler has to come before the general Exception handler, or the expired
                // case would show a generic error.
                Log.Error(@"Trial is expired.", exc);
                Cursor = Cursors.Default;
                using (var res = new ExceptionForm(@"Trial is expired!", @"Trial activated on this PC earlier and has already been expired."))
                    res.ShowDialog();
            }
            catch (Exception exp) when (exp.IsCritical() == false)
            {
                Log.Fatal("Activate trial fail.", exp);
                Cursor = Cursors.Default;
                using (var errForm = new ExceptionForm(exp)) errForm.ShowDialog();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void _btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void ObEnableProxyCheckedChanged(object sender, EventArgs e)
        {
            _txtProxyName.Enabled = _chkEnableProxy.Checked;
            _txtProxyPassword.Enabled = _chkEnableProxy.Checked;
        }

        #endregion
    }
}

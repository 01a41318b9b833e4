/*
 * Dialog that edits two values of a ConvenientSetupUIConfiguration: the buffer frame count and the
 * duty ratio. The constructor loads the current values into two spin boxes. OK builds a new
 * parameters object and assigns it back to the configuration. Set Defaults only refills the boxes,
 * so nothing is stored unless OK is pressed afterwards.
 */
using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Recar2.Algorithms.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Recar2.Core.UI
{
    internal sealed partial class FrameBufferSetupForm : Form
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.FrameBufferSetupForm");

        private readonly ConvenientSetupUIConfiguration _configuration;

        public FrameBufferSetupForm(ConvenientSetupUIConfiguration configuration)
        {
            Verify.Argument.IsNotNull(configuration, nameof(configuration));

            _configuration = configuration;

            InitializeComponent();

            // Localization runs after InitializeComponent, because the controls it translates
            // exist only after that call.
            this.Localize(LocalizationScope);
            _toolTip.SetLocalizedToolTip(_txtFrameCount, LocalizationScope, "FrameCountTip");
            this.Font = SystemFonts.MessageBoxFont;
            // The spin boxes' own defaults come from the static
            // ConvenientSetupUIParameters.Defaults, while the Set Defaults button reads
            // _configuration.Defaults.
            _txtFrameCount.DefaultValue = ConvenientSetupUIParameters.Defaults.BufferFrameCount;
            _txtDutyRatio.DefaultValue = ConvenientSetupUIParameters.Defaults.BufferFrameDutyRatio;

            UpdateUI(_configuration.Parameters);
        }

        private void UpdateUI(ConvenientSetupUIParameters parameters)
        {
            _txtFrameCount.Value = parameters.BufferFrameCount;
            _txtDutyRatio.Value = parameters.BufferFrameDutyRatio;
        }

        private ConvenientSetupUIParameters GetSnapshot()
        {
            // The four fields that this form does not edit are copied from the current parameters,
            // so saving here keeps their values.
            var parameters = _configuration.Parameters; // здесь нам нужны предыдущие значения этих параметров
            // The decimal spin values are cast to int, which drops any fraction; the designer
            // limits both boxes to at most 99.
            return new ConvenientSetupUIParameters(
                parameters.IsAspectRatio,
                (int)_txtFrameCount.Value,
                (int)_txtDutyRatio.Value,
                parameters.IsProcessing,
                parameters.IsSuspendMainProcessing,
                parameters.UseNativeResolution
                );
        }

        private void _btnOK_Click(object sender, EventArgs args)
        {
            _configuration.Parameters = GetSnapshot();
        }
        private void _btnSetDefaults_Click(object sender, EventArgs e)
        {
            UpdateUI(_configuration.Defaults);
        }
    }
}

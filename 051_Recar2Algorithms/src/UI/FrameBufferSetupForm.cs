/*
 * Edits the two frame-buffer settings, frame count and duty ratio, of the
 * ConvenientSetupUIParameters held by a parameters source. The constructor gives each spin box its
 * default from the source's Defaults, then fills the boxes from the current Parameters. Set
 * Defaults only refills the boxes, and Cancel has no handler, so neither changes the source. OK
 * writes back a new parameters object built from the boxes, with every other field copied
 * unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;
using Recar2.UI;

namespace Recar2.Algorithms.UI
{
	public sealed partial class FrameBufferSetupForm : Form
	{
		public FrameBufferSetupForm(IParametersSource<ConvenientSetupUIParameters> parametersSource)
		{
			Argument.IsNotNull(parametersSource, nameof(parametersSource));

			ParametersSource = parametersSource;

			InitializeComponent();
			this.Localize(LocalizationScope);

			_toolTip.SetLocalizedToolTip(_txtFrameCount, LocalizationScope, "FrameCountTip", null);

			// Set after InitializeComponent, so it replaces the font the designer assigned.
			Font = SystemFonts.MessageBoxFont!;

			_txtFrameCount.DefaultValue = parametersSource.Defaults.BufferFrameCount; //-V3106
			_txtDutyRatio.DefaultValue = parametersSource.Defaults.BufferFrameDutyRatio; //-V3106
			UpdateUI(ParametersSource.Parameters);
		}

		[NotNull]
		private IParametersSource<ConvenientSetupUIParameters> ParametersSource { get; }

		private void UpdateUI(ConvenientSetupUIParameters parameters)
		{
			_txtFrameCount.Value = parameters.BufferFrameCount;
			_txtDutyRatio.Value = parameters.BufferFrameDutyRatio;
		}

		private ConvenientSetupUIParameters GetSnapshot()
		{
			var p = ParametersSource.Parameters;

			// The other four fields come from the current Parameters, so OK changes only the two
			// buffer values; the decimal box values are cast to int.
			return new ConvenientSetupUIParameters(p.IsAspectRatio, (int)_txtFrameCount.Value, (int)_txtDutyRatio.Value,
				p.IsProcessing, p.IsSuspendMainProcessing, p.UseNativeResolution);
		}

		private void _btnOK_Click(object sender, EventArgs args) => ParametersSource.Parameters = GetSnapshot();

		private void _btnSetDefaults_Click(object? sender, EventArgs e) => UpdateUI(ParametersSource.Defaults);

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) { components.Dispose(); }
			base.Dispose(disposing);
		}

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Algorithms.FrameBufferSetupForm");
	}
}

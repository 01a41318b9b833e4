/*
 * A modal wizard form walks a fixed sequence of steps for the target chosen in the context, and
 * each step supplies its own view, title and navigation checks. The ActiveStep setter swaps step
 * views in the content panel, sends leave and enter notifications, and updates the Prev and
 * Next/Finish buttons. Next asks the current step and the following step whether navigation may
 * proceed before switching; on the last step it asks for Finish and closes with OK. Prev moves
 * back without any checks.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Diagnostics;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video.IPConf
{
	internal partial class IPCameraConnectionWizard : Form
	{
		private readonly IWizardStep[] _steps;
		private IWizardStep _activeStep;

		public IPCameraConnectionWizard(ConfigurationContext context)
		{
			Verify.Argument.IsNotNull(context, nameof(context));

			InitializeComponent();

			this.Localize(LocalizationScope);
			// The designer size is replaced by 700x465 rescaled from the default DPI to the
			// current one, and the step title uses a bold copy of the message-box font.
			ClientSize = DpiConverter.DefaultToCurrent.Rescale(new Size(700, 465));
			Font = SystemFonts.MessageBoxFont;
			_lblStepTitle.Font = new(Font, FontStyle.Bold);
			// Both targets share the first four steps and differ only in the capture method step
			// at the end; any other target throws NotSupportedException.
			_steps = (context.ConfigurationTarget switch { ConfigurationTarget.VideoSource => new IWizardStep[]
				{
					new AuthorizationStep(context),
					new SelectAddressStep(context),
					new SelectCameraModelStep(context),
					new SelectConnectionStringStep(context),
					new SelectCaptureMethodStep(context)
				},
				ConfigurationTarget.ImageSource => new IWizardStep[]
				{
					new AuthorizationStep(context),
					new SelectAddressStep(context),
					new SelectCameraModelStep(context),
					new SelectConnectionStringStep(context),
					new SelectCaptureMethodStep2(context)
				},
				_ => throw new NotSupportedException()
			});

			ActiveStep = _steps[0];
		}

		private IWizardStep ActiveStep
		{
			get => _activeStep;
			set
			{
				// Leave is sent to the old step first. The new view is then parented and entered
				// before the old view is detached.
				if (_activeStep != value)
				{
					Control oldView = null;

					if (_activeStep is not null)
					{
						_activeStep.OnNavigation(WizardStepNavigation.Leave);
						oldView = _activeStep.View;
					}

					_activeStep = value;

					if (_activeStep is not null)
					{
						_lblStepTitle.Text = value.Title.Value;
						_activeStep.View.Dock = DockStyle.Fill;
						_activeStep.View.Parent = _pnlContentHost;
						_activeStep.OnNavigation(WizardStepNavigation.Enter);
					}

					if (oldView is not null)
					{
						oldView.Parent = null;
					}

					// With five steps, index 0 disables Prev, and index 4 satisfies 4 >= 4, so the
					// Next button reads Finish.
					var index = Array.IndexOf(_steps, value);
					var first = index == 0;
					var last = index >= _steps.Length - 1;

					_btnPrev.Enabled = !first;
					_btnNext.Text = last ? FinishButtonText.Value : NextButtonText.Value;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The size after load, which reflects the DPI-rescaled client size, becomes the
			// minimum size.
			MinimumSize = Size;
		}

		private void MovePrev()
		{
			// Stepping back skips the CanNavigate checks; at the first step the index is -1 and
			// nothing changes.
			var index = Array.IndexOf(_steps, ActiveStep) - 1;

			if (index >= 0)
			{
				ActiveStep = _steps[index];
			}
		}

		private async Task MoveNextAsync()
		{
			var index = Array.IndexOf(_steps, ActiveStep) + 1;

			if (index < _steps.Length)
			{
				var nextStep = _steps[index];

				// The && short-circuits, so the next step is asked about Enter only after the
				// current step allows Leave; a refusal from either keeps the current step.
				if ((ActiveStep is null || await ActiveStep.CanNavigate(WizardStepNavigation.Leave)) && await nextStep.CanNavigate(WizardStepNavigation.Enter))
				{
					ActiveStep = nextStep;
				}
			}
			else
			{
				// Past the last step, Finish must be allowed before the step is notified and the
				// form closes with OK, which the configuration wizards read as success.
				if (ActiveStep is not null && await ActiveStep.CanNavigate(WizardStepNavigation.Finish))
				{
					ActiveStep.OnNavigation(WizardStepNavigation.Finish);

					DialogResult = DialogResult.OK;
					Close();
				}
			}
		}

		/// <summary>
		/// This is async void because it is an event handler; the awaits in MoveNextAsync let the
		/// UI keep running while the steps decide.
		/// </summary>
		private async void _btnNext_Click(object sender, EventArgs e)
		{
			await MoveNextAsync();
		}

		private void _btnPrev_Click(object sender, EventArgs e)
		{
			MovePrev();
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private static LocalizationScope LocalizationScope { get; } = new("Video.IPConf.IPCameraConnectionWizard");
		private static IStringSource NextButtonText { get; } = new LocalizedString(LocalizationScope + "Next", null);
		private static IStringSource FinishButtonText { get; } = new LocalizedString(LocalizationScope + "Finish", null);
	}
}

/*
 * Same wizard step shape as SelectCaptureMethodStep, but over VideoPreviewStepView2. When the
 * wizard finishes, it stores the view's image source factory and image source in the context.
 */
using System.Threading.Tasks;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
	internal class SelectCaptureMethodStep2 : IWizardStep
	{
		/// <summary>
		/// Uses the same scope string as SelectCaptureMethodStep, so both steps show the same
		/// localized title.
		/// </summary>
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope ("Video.IPConf.SelectCaptureMethodStep");

		public IStringSource Title { get; } = new LocalizedString (LocalizationScope + "Title");

		public SelectCaptureMethodStep2 ([NotNull] ConfigurationContext context)
		{
			Argument.IsNotNull (context, nameof (context));
			Context = context;
			View = new VideoPreviewStepView2 (context);
		}

		[NotNull]
		private ConfigurationContext Context { get; }

		public VideoPreviewStepView2 View { get; }

		System.Windows.Forms.Control IWizardStep.View => View;

		/// <summary>
		/// Here Leave and Finish require valid input; other moves pass immediately.
		/// </summary>
		public Task<bool> CanNavigate (WizardStepNavigation navigation)
		{
			return navigation switch
			{
				WizardStepNavigation.Leave or WizardStepNavigation.Finish => Task.FromResult (View.ValidateUserInput ()),
				_ => CompletedTasks.True,
			};
		}

		public void OnNavigation (WizardStepNavigation navigation)
		{
			switch (navigation)
			{
				case WizardStepNavigation.Enter:
					{
						View.UpdateState ();
						break;
					}

				case WizardStepNavigation.Leave:
					{
						View.Reset ();
						break;
					}

				case WizardStepNavigation.Finish:
					{
						// Read before Reset, so they reflect what the user chose.
						Context.ImageSourceFactory = View.ImageSourceFactory;
						Context.ImageSource = View.ImageSource;

						View.Reset ();
						break;
					}
			}
		}
	}
}

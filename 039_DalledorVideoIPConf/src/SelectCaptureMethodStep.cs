/*
 * Wizard step that hosts VideoPreviewStepView over the shared ConfigurationContext. It refreshes
 * the view on entry, resets it on leave, and on finish copies the chosen video source provider and
 * source into the context.
 */
using System.Threading.Tasks;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
	internal class SelectCaptureMethodStep : IWizardStep
	{
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope ("Video.IPConf.SelectCaptureMethodStep");

		public IStringSource Title { get; } = new LocalizedString (LocalizationScope + "Title");

		public SelectCaptureMethodStep ([NotNull] ConfigurationContext context)
		{
			Argument.IsNotNull (context, nameof (context));
			Context = context;
			View = new VideoPreviewStepView (context);
		}

		[NotNull]
		private ConfigurationContext Context { get; }

		public VideoPreviewStepView View { get; }

		System.Windows.Forms.Control IWizardStep.View => View;

		/// <summary>
		/// Validation gates only Previous and Finish; every other navigation is allowed at once
		/// through an already-completed task.
		/// </summary>
		public Task<bool> CanNavigate (WizardStepNavigation navigation)
		{
			return navigation switch
			{
				WizardStepNavigation.Previous or WizardStepNavigation.Finish => Task.FromResult (View.ValidateUserInput ()),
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
						// Copied before Reset, so the values are taken from the view as the user
						// left it.
						Context.VideoSourceProvider = View.VideoSourceProvider;
						Context.VideoSource = View.VideoSource;

						View.Reset ();
						break;
					}
			}
		}
	}
}

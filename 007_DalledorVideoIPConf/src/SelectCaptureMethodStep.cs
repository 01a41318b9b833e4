/*
 * Last wizard step, built around a VideoPreviewStepView. Leaving or finishing is allowed only when
 * the view accepts the user's input. Enter refreshes the view and Leave resets it. Finish copies
 * the view's provider and video source into the shared context, then resets the view.
 */
using System.Windows.Forms;
using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
  internal class SelectCaptureMethodStep: IWizardStep
  {
    #region Properties.Public

    public IStringSource Title { get; } = new LocalizedString(LocalizationScope + "Title");

    #endregion

    #region ctor()

    public SelectCaptureMethodStep(ConfigurationContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      Context = context;
      View = new VideoPreviewStepView(context);
    }

    #endregion

    #region Resources

    #region LocalizationScope

    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.SelectCaptureMethodStep");

    #endregion

    #endregion

    #region Properties.Private

    private ConfigurationContext Context { get; }

    #endregion

    #region IWizardStep impl.

     public VideoPreviewStepView View { get; }

    Control IWizardStep.View => View;

    #endregion

    #region CanNavigate()

    /// <inheritdoc />
    public System.Threading.Tasks.Task<bool> CanNavigate(WizardStepNavigation navigation)
    {
      // Leave and Finish both depend on ValidateUserInput, and Enter is always allowed. Pressing
      // Prev never calls this method, so going back skips validation.
      switch (navigation)
      {
        case WizardStepNavigation.Leave:
        case WizardStepNavigation.Finish:
          {
            return System.Threading.Tasks.Task.FromResult(View.ValidateUserInput());
          }
      }

      return CompletedTasks.True;
    }

    #endregion

    #region OnNavigation()

    /// <inheritdoc />
    public void OnNavigation(WizardStepNavigation navigation)
    {
      switch (navigation)
      {
        case WizardStepNavigation.Enter:
          {
            View.UpdateState();
            break;
          }
        case WizardStepNavigation.Leave:
          {
            View.Reset();
            break;
          }
        case WizardStepNavigation.Finish:
          {
            // The values are copied before Reset so they are taken from the view first. Finish
            // arrives instead of Leave, so this is the only place the context receives them.
            Context.VideoSourceProvider = View.VideoSourceProvider;
            Context.VideoSource = View.VideoSource;
            View.Reset();
            break;
          }
      }
    }

    #endregion
  }
}

/*
 * Fourth wizard step, built around a ConnectionStringView. It allows every navigation, refreshes
 * the view on Enter, and on Leave copies the protocol, port and relative URL into the shared
 * context.
 */
using System.Windows.Forms;
using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
  internal class SelectConnectionStringStep : IWizardStep
  {
    #region Properties.Public

    public IStringSource Title { get; } = new LocalizedString(LocalizationScope + "Title");

    #endregion

    #region ctor()

    public SelectConnectionStringStep(ConfigurationContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      Context = context;
      View = new ConnectionStringView(context);
    }

    #endregion

    #region Properties.Private

    private ConfigurationContext Context { get; }

    #endregion

    #region Resources

    #region LocalizationScope

    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.SelectConnectionStringStep");

    #endregion

    #endregion

    #region IWizardStep impl.

    public ConnectionStringView View { get; }

    Control IWizardStep.View => View;

    #endregion

    #region CanNavigate()

    /// <inheritdoc />
    public System.Threading.Tasks.Task<bool> CanNavigate(WizardStepNavigation navigation)
    {
      // No check is made, so moving on from this step never waits on the user's input.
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
        // The wizard sends Leave on both Next and Prev, so these values are copied to the context
        // whichever way the user leaves. There is no Finish case because this step is never last.
        case WizardStepNavigation.Leave:
         {
            Context.Protocol = View.Protocol;
            Context.Port = View.Port;
            Context.RelativeUrl = View.RelativeUrl;
            break;
          }
      }
    }

    #endregion
  }
}

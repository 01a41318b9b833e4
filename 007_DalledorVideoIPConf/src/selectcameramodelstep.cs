/*
 * Third wizard step, where the camera model is chosen. It refreshes its view on Enter and stores
 * the selected model in the shared context on Leave. The static constructor sets the localization
 * scope and loads this assembly's locales once, before the step is first used.
 */
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video.IPConf
{
  /// <summary>
  /// Шаг выбора модели камеры.
  /// </summary>
  internal class SelectCameraModelStep : IWizardStep
  {
    /// <summary>
    /// The static constructor runs before any instance initializer, so LocalizationScope is already
    /// set when the Title initializer combines it with "Title".
    /// </summary>
    static SelectCameraModelStep()
    {
      LocalizationScope = new LocalizationScope("Video.IPConf.SelectModelStep");
      Locales.LoadFromAssembly(typeof(SelectCameraModelStep).Assembly);
    }

    #region Resources

    #region LocalizationScope

    private static LocalizationScope LocalizationScope { get; }

    #endregion

    #region Title

    /// <inheritdoc />
    public IStringSource Title { get; } = new LocalizedString(LocalizationScope + "Title");

    #endregion

    #endregion

    #region ctor()

    public SelectCameraModelStep(ConfigurationContext context)
    {
      Verify.Argument.IsNotNull(context, nameof(context));

      Context = context;
      View = new SelectCameraModelStepView(context);
    }

    #endregion

    #region Properties.Private

    private ConfigurationContext Context { get; }

    #endregion

    #region IWizardStep impl.

    /// <summary>
    /// Получает представление шага.
    /// </summary>
    public SelectCameraModelStepView View { get; }

    Control IWizardStep.View => View;

    #endregion

    #region CanNavigate()

    /// <inheritdoc />
    public System.Threading.Tasks.Task<bool> CanNavigate(WizardStepNavigation navigation)
    {
      // Every navigation is allowed, including leaving with whatever model the view currently
      // holds.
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
            // Only Leave writes SelectedModel. Because Leave is sent on both Next and Prev, the
            // context gets the model whichever way the user leaves.
            Context.CameraModel = View.SelectedModel;
            break;
          }
      }
    }

    #endregion
  }
}

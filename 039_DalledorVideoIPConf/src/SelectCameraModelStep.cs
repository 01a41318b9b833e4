/*
 * A wizard step for choosing the camera model. Locale data from this assembly is loaded once,
 * before the step's title and view are used. This step never blocks navigation. On each entry it
 * refreshes the view, and on leave it stores the selected model in the shared context.
 */
using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
    class SelectCameraModelStep : IWizardStep
    {
        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the
        /// localized strings are available when Title and the view are built.
        /// </summary>
        static SelectCameraModelStep()
        {
            Locales.LoadFromAssembly(typeof(SelectCameraModelStep).Assembly);
        }

        static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.SelectModelStep");

        public IStringSource Title { get; } = new LocalizedString(LocalizationScope + nameof(Title));

        public SelectCameraModelStep(ConfigurationContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            Context = context;
            View = new SelectCameraModelStepView(context);
        }

        [NotNull]
        ConfigurationContext Context { get; }

        public SelectCameraModelStepView View { get; }

        Control IWizardStep.View => View;

        public Task<Boolean> CanNavigate(WizardStepNavigation navigation)
        {
            return CompletedTasks.True;
        }

        public void OnNavigation(WizardStepNavigation navigation)
        {
            switch (navigation)
            {
                case WizardStepNavigation.Enter:
                    // The view is constructed only once, while the shared context can be changed
                    // by other steps, so the view is refreshed on every entry.
                    View.UpdateState();
                    break;
                case WizardStepNavigation.Leave:
                    // CanNavigate applies no check, so whatever the view holds as SelectedModel is
                    // written as it is.
                    Context.CameraModel = View.SelectedModel;
                    break;
            }
        }
    }
}

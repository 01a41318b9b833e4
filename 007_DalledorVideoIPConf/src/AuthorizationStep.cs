using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// First wizard step: the user name and password the camera asks for. The address scan, the
    /// connection string and the test use them from the context.
    /// </summary>
    internal class AuthorizationStep : IWizardStep
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.AuthorizationStep");

        public IStringSource Title { get; } = new LocalizedString(LocalizationScope + "Title");

        public AuthorizationStep(ConfigurationContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            Context = context;
            View = new AuthorizationStepView(context);
        }

        private ConfigurationContext Context { get; }

        public AuthorizationStepView View { get; }

        Control IWizardStep.View => View;

        /// <summary>
        /// Credentials may stay empty: many cameras need none.
        /// </summary>
        public Task<bool> CanNavigate(WizardStepNavigation navigation)
        {
            return CompletedTasks.True;
        }

        public void OnNavigation(WizardStepNavigation navigation)
        {
            switch (navigation)
            {
                case WizardStepNavigation.Enter:
                    View.Username = Context.Username;
                    View.Password = Context.Password;
                    break;
                case WizardStepNavigation.Leave:
                    Context.Username = View.Username;
                    Context.Password = View.Password;
                    break;
            }
        }
    }
}

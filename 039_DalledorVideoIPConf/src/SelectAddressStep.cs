/*
 * A wizard step in which the user gives a device address. It builds its view from the shared
 * ConfigurationContext. Leaving the step is allowed only when the view accepts the input. On
 * leave, the step copies the chosen address and the scan result back into the context for later
 * steps.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
    class SelectAddressStep : IWizardStep
    {
        public IStringSource Title { get; } = new LocalizedString(LocalizationScope + nameof(Title));

        public SelectAddressStep(ConfigurationContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));

            Context = context;
            View = new DeviceSearchStepView(context);
        }

        [NotNull]
        ConfigurationContext Context { get; }

        public DeviceSearchStepView View { get; }

        static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.DeviceSearchStep");

        Control IWizardStep.View => View;

        /// <summary>
        /// Enter is always allowed. Leave is allowed only when ValidateUserInput succeeds. Any
        /// other navigation value is refused.
        /// </summary>
        public Task<Boolean> CanNavigate(WizardStepNavigation navigation)
        {
            switch (navigation)
            {
                case WizardStepNavigation.Enter:

                    return CompletedTasks.True;

                case WizardStepNavigation.Leave:

                    if (!View.ValidateUserInput()) return CompletedTasks.False;

                    return CompletedTasks.True;

                default:

                    return CompletedTasks.False;
            }
        }

        public void OnNavigation(WizardStepNavigation navigation)
        {
            if (navigation == WizardStepNavigation.Leave)
            {
                // No validation happens here. Writing to the context depends on CanNavigate(Leave)
                // having returned true first.
                Context.Address = View.Address;
                Context.AddressScanResult = View.AddressScanResult;
            }
        }
    }
}

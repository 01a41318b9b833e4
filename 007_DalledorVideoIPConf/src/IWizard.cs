/*
 * Contract for a step-by-step wizard: the wizard exposes a read-only list of steps. Each step
 * supplies a localized title and a view, asynchronously approves entering, leaving or finishing,
 * and is notified of that navigation.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Localization;

using WizardStepCollection = System.Collections.Generic.IReadOnlyList<Dalledor.Video.IPConf.IWizardStep>;

namespace Dalledor.Video.IPConf
{
    internal interface IWizard
    {
        WizardStepCollection Steps { get; }
    }

    internal enum WizardStepNavigation
    {
        Enter,
        Leave,
        Finish,
    }

    internal interface IWizardStep
    {
        Task<bool> CanNavigate(WizardStepNavigation navigation);

        void OnNavigation(WizardStepNavigation navigation);

        IStringSource Title { get; }

        Control View { get; }
    }
}

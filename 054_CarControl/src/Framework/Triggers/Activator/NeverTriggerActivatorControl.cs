using System.Windows.Forms;
using CarControl.Framework;
using CarControl.Framework.Triggers;

namespace CarControl.Triggers.Framework.Activator
{
    /// <summary>
    /// Setup panel of the activator that never fires: it has nothing to edit, so it is empty and
    /// always gives a fresh configuration.
    /// </summary>
    public sealed class NeverTriggerActivatorControl : UserControl, IConfigurableControl
    {
        public NeverTriggerActivatorControl()
        {
            Height = 0;
        }

        public IConfiguration CreateConfiguration()
        {
            return new NeverTriggerActivatorConfiguration();
        }
    }
}

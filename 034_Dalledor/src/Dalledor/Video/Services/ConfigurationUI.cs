/*
 * Wraps a setup-control factory behind IConfigurationUI; the factory is checked for null once, at
 * construction, and is then invoked on every CreateSetupControl call.
 */
using System;

using Dalledor.Setup;

namespace Dalledor.Video.Services
{
    public class ConfigurationUI : IConfigurationUI
    {
        public ConfigurationUI(Func<ISetupControl> setupControlFactory)
        {
            Verify.Argument.IsNotNull(setupControlFactory, nameof(setupControlFactory));
            SetupControlFactory = setupControlFactory;
        }

        private Func<ISetupControl> SetupControlFactory { get; }

        public ISetupControl CreateSetupControl()
        {
            return SetupControlFactory();
        }
    }
}

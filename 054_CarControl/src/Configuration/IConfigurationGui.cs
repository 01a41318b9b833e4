/*
 * Describes one node of a configuration tree: its navigation address, the configuration files it
 * affects, its child nodes, and factories for its controller and its setup control.
 */
using System.Collections.Generic;
using Dalledor.Setup;

namespace CarControl.Configuration
{
    public interface IConfigurationGui
    {
        string NavigationAddress { get; }

        IReadOnlyList<string> AffectedConfigurationFiles { get; }

        IReadOnlyList<IConfigurationGui> Children { get; }

        IConfigurationGuiController CreateController();

        ISetupControl CreateSetupControl();
    }
}

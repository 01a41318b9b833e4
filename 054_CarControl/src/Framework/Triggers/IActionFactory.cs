/*
 * Builds actions either from a given configuration or with defaults, and builds setup controls for
 * a configuration. ActionGroup assigns the action to a group, and DisplayName here is a plain
 * string rather than a localized source.
 */
using System;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    public interface IActionFactory : INamed
    {
        ActionGroup ActionGroup { get; }

        [NotNull]
        string DisplayName { get; }

        [NotNull]
        Type ActionType { get; }

        [NotNull]
        IAction CreateAction(IActionConfiguration configuration);

        [NotNull]
        IAction CreateDefaultAction();

        [NotNull]
        IActionConfiguration CreateDefaultConfiguration();

        [NotNull]
        IConfigurableControl CreateSetupControl(IActionConfiguration configuration);
    }
}

/*
 * Builds activators from a configuration or with defaults, and exposes a localized display name,
 * the activator Type and a setup control. CreateDefaultConfiguration followed by CreateActivator
 * gives callers an editable starting point.
 */
using System;
using Dalledor;
using Dalledor.Localization;

namespace CarControl.Framework.Triggers
{
    public interface IActivatorFactory : INamed
    {
        [NotNull]
        IStringSource DisplayName { get; }

        [NotNull]
        Type ActivatorType { get; }

        [NotNull]
        IActivator CreateActivator(IActivatorConfiguration configuration);

        [NotNull]
        IActivator CreateDefaultActivator();

        [NotNull]
        IActivatorConfiguration CreateDefaultConfiguration();

        [NotNull]
        IConfigurableControl CreateSetupControl(IActivatorConfiguration configuration);
    }
}

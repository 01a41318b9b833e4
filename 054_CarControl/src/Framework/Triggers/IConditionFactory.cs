/*
 * Builds conditions from a configuration or with defaults, and exposes a localized display name,
 * the condition Type and a setup control. The shape matches the activator factory, so the same
 * setup flow applies to both.
 */
using System;
using Dalledor;
using Dalledor.Localization;

namespace CarControl.Framework.Triggers
{
    public interface IConditionFactory : INamed
    {
        [NotNull]
        IStringSource DisplayName { get; }

        [NotNull]
        Type ConditionType { get; }

        [NotNull]
        ICondition CreateCondition(IConditionConfiguration configuration);

        [NotNull]
        ICondition CreateDefaultCondition();

        [NotNull]
        IConditionConfiguration CreateDefaultConfiguration();

        [NotNull]
        IConfigurableControl CreateSetupControl(IConditionConfiguration configuration);
    }
}

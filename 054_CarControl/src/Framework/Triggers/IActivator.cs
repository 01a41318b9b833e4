/*
 * A named trigger activator with non-null configuration and factory. It raises
 * TriggerEventExecuted with TriggerEventArgs.
 */
using System;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    public interface IActivator : INamed
    {
        [NotNull]
        IActivatorConfiguration Configuration { get; }

        [NotNull]
        IActivatorFactory Factory { get; }

        event EventHandler<TriggerEventArgs> TriggerEventExecuted;
    }
}

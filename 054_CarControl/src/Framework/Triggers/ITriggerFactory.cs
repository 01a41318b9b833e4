/*
 * Creates triggers either from parts with an optional id (null by default) or from an existing
 * trigger.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.Framework.Triggers
{
    public interface ITriggerFactory
    {
        [NotNull]
        ITrigger CreateTrigger(TriggerMetadata metadata, IActivator triggerActivator, IReadOnlyList<ICondition> conditions, IReadOnlyList<IAction> actions, string id = null);
        
        [NotNull]
        ITrigger CreateTrigger(ITrigger trigger);

    }
}

/*
 * A read-only collection of key definitions with a string indexer by id.
 */
using System.Collections.Generic;

namespace CarControl.Framework.Triggers
{
    public interface ITriggerKeysCollection : IReadOnlyCollection<ITriggerKeyDefinition>
    {
        ITriggerKeyDefinition this[string id] { get; }
    }
}

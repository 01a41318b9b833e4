/*
 * Event type whose payload is a sequence of strings.
 */
using System.Collections.Generic;
using Dalledor.Events;

namespace CarControl.Configuration.Events
{
    public sealed class ConfigurationApplied : EventBase<IEnumerable<string>>
    {}
}

/*
 * Wraps one LogEvent so it can travel through standard .NET event handlers; the event is stored as
 * given, null included.
 */
using System;

namespace Dalledor.Diagnostics.Logs
{
#pragma warning disable CA1716 // Identifiers should not match keywords
#pragma warning disable CA1711 // Identifiers should not have incorrect suffix
    public sealed class LoggingEventArgs : EventArgs
    {
        public LoggingEventArgs(LogEvent logEvent)
        {
            LogEvent = logEvent;
        }

        public LogEvent LogEvent { get; }
    }
#pragma warning restore CA1711 // Identifiers should not have incorrect suffix
#pragma warning restore CA1716 // Identifiers should not match keywords
}

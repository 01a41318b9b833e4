/*
 * Event arguments holding one LogEvent, stored as passed to the constructor and read-only
 * afterwards.
 */
using System;
using System.Windows.Forms;

namespace Dalledor.Diagnostics.Logs
{
    public sealed class ExceptionIconClickEventArgs : EventArgs
    {
        public ExceptionIconClickEventArgs(LogEvent logEvent)
        {
            LogEvent = logEvent;
        }

        public LogEvent LogEvent { get; }
    }
}

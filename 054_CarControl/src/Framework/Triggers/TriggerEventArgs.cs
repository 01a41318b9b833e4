using System;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Raised by an activator when the event it waits for has happened.
    /// </summary>
    public class TriggerEventArgs : EventArgs
    {
    }
}

/*
 * One subsystem state, with an event raised when that state changes.
 */
using System;

namespace CarControl.Framework.Diagnostics
{
    public interface ISubsystemDiagnosticsService
    {
        event EventHandler SubsystemStateChanged;

        DiagnosticsState SubsystemState { get; }
    }
}

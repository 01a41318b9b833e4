/*
 * Exposes the current data storage diagnostics service together with an event that is raised on
 * diagnostics changes.
 */
using System;

namespace CarControl.Framework.Diagnostics
{
    public interface IDataStorageDiagnosticsSelector
    {
        event EventHandler DiagnosticsChanged;
        
        IDataStorageDiagnosticsService Current { get; }
    }
}

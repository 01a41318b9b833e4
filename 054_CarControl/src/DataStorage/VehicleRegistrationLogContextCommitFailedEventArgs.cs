/*
 * Event arguments carrying the log context whose commit failed; the context is stored as given,
 * without a null check.
 */
using System;

namespace CarControl.DataStorage
{
    public sealed class VehicleRegistrationLogContextCommitFailedEventArgs : EventArgs
    {
        public VehicleRegistrationLogContextCommitFailedEventArgs(IVehicleRegistrationLogContext logContext)
        {
            LogContext = logContext;
        }

        public IVehicleRegistrationLogContext LogContext { get; }
    }
}

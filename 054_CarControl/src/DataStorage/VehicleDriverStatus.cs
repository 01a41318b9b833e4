/*
 * Flags enum for driver status: Normal is zero and AccessIsDenied is bit 1.
 */
using System;

namespace CarControl.DataStorage
{
    [Flags]
    public enum VehicleDriverStatus
    {
        Normal = 0,
        AccessIsDenied = 1
    }
}

/*
 * Reports data storage disk usage on top of the subsystem state. It gives used and free space, the
 * used ratio, a state for used space and a state for free space, and the storage drive. Each value
 * has its own change event, so a subscriber can re-read only the property whose event fired.
 */
using System;
using Dalledor;

namespace CarControl.Framework.Diagnostics
{
    public interface IDataStorageDiagnosticsService : ISubsystemDiagnosticsService
    {
        event EventHandler UsedSpaceChanged;

        event EventHandler FreeSpaceChanged;

        event EventHandler UsedSpaceStateChanged;

        event EventHandler UsedSpaceRatioChanged;

        event EventHandler FreeSpaceStateChanged;

        event EventHandler DataStorageDriveChanged;

        long UsedSpace { get; }

        long FreeSpace { get; }

        /// <summary>
        /// The ratio is a double, while UsedSpace and FreeSpace are long byte-style counts.
        /// </summary>
        double UsedSpaceRatio { get; }

        DiagnosticsState UsedSpaceState { get; }

        DiagnosticsState FreeSpaceState { get; }

        [NotNull]
        string DataStorageDrive { get; }
    }
}

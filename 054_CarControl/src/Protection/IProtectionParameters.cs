/*
 * Startup settings for license protection: remote dongles, trial use, license file location,
 * multiple instances, continuing on failure and how often validity is checked. ProgramKind gives
 * explicit numbers 0 to 3 to the program editions.
 */
using System;
using CarControl.Splash;

namespace CarControl.Protection
{
    public enum ProgramKind
    {
        Automarshal = 0,
        AutomarshalLight = 1,
        Roadmarshal = 2,
        SydatecParkingSystem = 3
    }

    public interface IProtectionParameters
    {
        bool AllowRemoteDongle { get; }
        bool NoTrial { get; }
        string LicenseFileLocation { get; }

        bool AllowMultipleInstances { get; }
        bool ContinueOnFail { get; }
        TimeSpan LicenseValidityCheckPeriod { get; }
        ProgramKind ProgramKind { get; }
        /// <summary>
        /// Progress and status text, as defined by IAppStatus.
        /// </summary>
        IAppStatus ProtectionAppStatus { get; }
    }
}

/*
 * License data exposed to the application, plus the tech support tier enum. For the support and
 * update periods, a limit date comes paired with a remaining TimeSpan. Licensing also caps how
 * many IO devices, LED panels, card and RFID readers, checkpoints and smart cameras may be used.
 */
using System;
using Dalledor.Localization;

namespace CarControl.Protection
{
    /// <summary>
    /// Each member's display text is looked up under this scope using its StringId key.
    /// </summary>
    [LocalizationScope("Automarshal.Framework.TechSupportKind")]
    public enum TechSupportKind : int
    {
        /// <summary>
        /// Value 0; Business is 1 and Premium is 2.
        /// </summary>
        [StringId("NoTechSupport")]
        NoTechSupport = 0,

        [StringId("Business")]
        Business,

        [StringId("Premium")]
        Premium
    }

    public interface ILicenseInformation
    {
        bool IsDemoVersion { get; }

        string LicenseOwner { get; }

        /// <summary>
        /// TimeSpans give time left, while the DateTime properties give the limit date.
        /// </summary>
        TimeSpan TrialRemainingTime { get; }

        TimeSpan LicenseRemainingTime { get; }

        DateTime TechSupportLimitDate { get; }

        TimeSpan TechSupportRemainingTime { get; }

        DateTime UpdatePeriodLimitDate { get; }

        TimeSpan UpdatePeriodRemainingTime { get; }

        TechSupportKind TechSupportKind { get; }

        /// <summary>
        /// Each count limit caps one kind of device or checkpoint.
        /// </summary>
        int IODevicesCountLimit { get; }

        int LedPanelsCountLimit { get; }

        int CardReadersCountLimit { get; }

        int RfidReadersCountLimit { get; }

        int CheckpointsCountLimit { get; }

        int SmartCamerasCountLimit { get; }
    }
}

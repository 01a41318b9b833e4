/*
 * Licensing contract and its enums. The protection service raises events when a dongle is pulled
 * or inserted, reports feature switches, counts and time limits, and licence and support dates. It
 * also supplies the owner, a decoder and the allowed channel count. ProtectionErrorCode and
 * TechSupportKind carry localized names. A second namespace block adds an event priority enum and
 * a network feature with an enable switch and a port.
 */
using System;

using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;

using Recar2.Core;
using Recar2.Models;

namespace Recar2.Protection
{
    #region Protection enums

    /// <summary>
    /// Stored as a short; Undefined is zero.
    /// </summary>
    internal enum ProgramKind : short
    {
        Undefined = 0,
        SDK = 1,
        Automarshal = 2,
        Roadmarshal = 3,
        Client = 4,
        Weighing = 5,
        AutomarshalLight = 6,
        Service = 7,
        SydatecParkingSystem = 8,
    }

    /// <summary>
    /// Result of checking a Signature; Undefined is the default value zero.
    /// </summary>
    public enum SignaturePermission
    {
        Undefined,
        Allow,
        Deny
    }

    #endregion

    internal interface IProtectionService
    {
        event EventHandler DonglePulled;

        event EventHandler DongleInserted;

        [Obsolete]
        bool IsDemoVersion { get; }

        bool IsEnabledSpeedMeasure { get; }

        bool IsSpecialTransportAvailable { get; }

        int ClientLimit { get; }

        /// <summary>
        /// Nullable, so callers must handle the case where no value is given.
        /// </summary>
        double? FpsLimit { get; }

        int ImageProcessMinDuration { get; } // Minimum time to start image preprocessing after recognition

        TimeSpan TimeInterval { get; }

        int ImageCountLimit { get; }

        int IODeviceCountLimit { get; }

        int LEDPanelsCountLimit { get; }

        int CardReaderCountLimit { get; }

        int RfidReaderCountLimit { get; }

        int CheckpointCountLimit { get; }

        int SmartCameraCountLimit { get; }

        TimeSpan TrialTimeLimit { get; }

        TimeSpan LicenseLeftTime { get; }

        DateTime UpdatePeriodLimitDate { get; }

        TimeSpan UpdatePeriodLeftTime { get; }

        TechSupportKind TechSupportKind { get; }

        DateTime TechSupportLimitDate { get; }

        TimeSpan TechSupportLeftTime { get; }

        uint? DongleId { get; } // Dongle Serial Number
        
        string GetOwner();
        
        IDecoder GetDecoder();
        
        /// <summary>
        /// Takes a channel purpose and a requested count, and returns the count the service grants.
        /// </summary>
        int GetVideoChannelsCount(ChannelIntend intend, int requestedCount);
        
        /// <summary>
        /// Returns nothing, so any failure must be reported by throwing.
        /// </summary>
        void ValidAllowDate();
        
        /// <summary>
        /// Gives a three-way result: Allow, Deny or Undefined.
        /// </summary>
        SignaturePermission VerifySignature(Signature signature);
    }

    /// <summary>
    /// Every code except the last has a localization string id; the last has none.
    /// </summary>
    [LocalizationScope("Recar2.Protection.ErrorCodes")]
    public enum ProtectionErrorCode
    {
        [StringId("Unknown")]
        Unknown = 0, // Проблемы при проверке ключа (пропало соединение с ключом, USB кабель и т д)

        [StringId("AnotherInstanceIsRunning")]
        AnotherInstanceIsRunning = 1, // Запущен/выгружается другой экземпляр программы        

        [StringId("GuardantNotDetected")]
        GuardantNotDetected = 2, // Ключ не найден

        [StringId("LoadModelFail")]
        LoadModelFail = 3, // Ошибка загрузки файла encrypted.dec

        [StringId("LicenseFileNotFound")]
        LicenseFileNotFound = 4, // Файл лицензии не найден

        [StringId("LicenseNotValided")]
        LicenseNotValided = 5, // Не валидный файл лицензии

        [StringId("LicenseDateExpired")]
        LicenseDateExpired = 6, // Истек срок действия лицензии

        [StringId("TooNewVersion")]
        TooNewVersion = 7, // Версия программы неподходит (новая)

        [StringId("TrialExpired")]
        TrialExpired = 8, // Истек срок действия пробной версии

        [StringId("ActivationExpired")]
        ActivationExpired = 9, // Истек срок активации

        [StringId("TrialBroken")]
        TrialBroken = 10, // Признак того, что пробная версия программы была искусственно сброшена

        GuardantHasNotPublicKey = 11
    }

    /// <summary>
    /// Support levels, each localized by its member name; zero means no support.
    /// </summary>
    [LocalizationScope("Recar2.Protection.TechSupportKind")]
    public enum TechSupportKind
    {
        [StringId(nameof(NoTechSupport))]
        NoTechSupport = 0,

        [StringId(nameof(Business))]
        Business = 1,

        [StringId(nameof(Premium))]
        Premium = 2
    }
}

namespace Recar2.Core
{
    /// <summary>
    /// Two priority levels; High is zero and therefore the default.
    /// </summary>
    public enum EventArgPriority
    {
        High,
        Low
    }

    /// <summary>
    /// Network feature with an on/off switch and a port number; both can be set.
    /// </summary>
    public interface INetworkFeature : IVideoChannelFeature
    {
        bool IsEnabled { get; set; }
        int Port { get; set; }
    }

}

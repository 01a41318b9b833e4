using System;
using Guardant;

namespace Dalledor.AppUtility.Guardant;

/// <summary>
/// Guardant SP (software dongle) activation through the activation library (GrdSpApi). Every
/// failure is thrown as a GuardantException carrying the library's code.
/// </summary>
public static class GuardantSp {
    /// <summary>
    /// Activates the licence in licenseFileName for the serial number. No URL is passed, so the
    /// library uses its own activation server; a null proxy name means no proxy.
    /// </summary>
    public static void Activate(string licenseFileName, string serialNumber, string proxyName = null,
                                string proxyPassword = null) {
        Verify.Argument.IsNotNull(licenseFileName, nameof(licenseFileName));
        Verify.Argument.IsNotNull(serialNumber, nameof(serialNumber));
        GrdSpApi.ActivateGuardantSpDongle(licenseFileName, null, serialNumber, proxyName, proxyPassword).ThrowIfFailed();
    }

    /// <summary>
    /// The local date the dongle was first activated; the library counts it in seconds from
    /// 1970-01-01 UTC.
    /// </summary>
    public static DateTime GetFirstActivationDate(uint dongleId) {
        GrdSpApi.GetSpDongleFirstActivationDate(dongleId, out var firstActivationTime).ThrowIfFailed();
        return DateTimeOffset.FromUnixTimeSeconds(( long )firstActivationTime).LocalDateTime;
    }
}

using System;

namespace Dalledor.AppUtility
{
  public class DongleInformationEx
  {
    /// <summary>
    /// The firmware version is required. The owner is stored unchecked and may be null.
    /// </summary>
    internal DongleInformationEx(Version firmwareVersion, string owner)
    {
      Verify.Argument.IsNotNull(firmwareVersion, "firmwareVersion");

      FirmwareVersion = firmwareVersion;
      Owner = owner;
    }

    /// <summary>
    /// Microprocessor code version
    /// </summary>
    public Version FirmwareVersion { get; }

    /// <summary>
    /// Owner which encode device
    /// </summary>
    public string Owner { get; }
  }
}

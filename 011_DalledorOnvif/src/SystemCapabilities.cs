using System;
using System.Collections.Generic;

namespace Dalledor.Onvif
{
	/// <summary>
	/// Every flag is fixed at construction. Each Http flag is independent of its non-HTTP
	/// counterpart, as the summaries below state.
	/// </summary>
	public class SystemCapabilities
	{
		/// <summary>
		/// Stores the given list reference as it is, with no null check. Callers must not change
		/// the list afterwards if SupportedVersions is to stay stable.
		/// </summary>
		public SystemCapabilities(
			bool discoveryResolve,
			bool discoveryBye,
			bool remoteDiscovery,
			bool systemBackup,
			bool systemLogging,
			bool firmwareUpgrade,
			IReadOnlyList<Version> supportedVersions,
			bool httpFirmwareUpgrade,
			bool httpSystemBackup,
			bool httpSystemLogging,
			bool httpSupportInformation)
		{
			DiscoveryResolve = discoveryResolve;
			DiscoveryBye = discoveryBye;
			RemoteDiscovery = remoteDiscovery;
			SystemBackup = systemBackup;
			SystemLogging = systemLogging;
			FirmwareUpgrade = firmwareUpgrade;
			SupportedVersions = supportedVersions;
			HttpFirmwareUpgrade = httpFirmwareUpgrade;
			HttpSystemBackup = httpSystemBackup;
			HttpSystemLogging = httpSystemLogging;
			HttpSupportInformation = httpSupportInformation;
		}

		/// <summary>
		/// The discovery flags below are stored exactly as given; this class applies no meaning or
		/// cross-checks to them.
		/// </summary>
		public bool DiscoveryResolve { get; }

		public bool DiscoveryBye { get; }

		public bool RemoteDiscovery { get; }

		/// <summary>
		/// Indicates support of the backup/restore mechanism acc. Backup/Restore configurations over WSDL.
		/// </summary>
		public bool SystemBackup { get; }

		/// <summary>
		/// Indicates support of retrieval of system logging through <see cref="OnvifDeviceImpl.GetSystemLogAsync(SystemLogType)"/>.
		/// </summary>
		public bool SystemLogging { get; }

		/// <summary>
		/// Indicates support of upgrade of the device’s firmware through <see cref="OnvifDeviceImpl.StartFirmwareUpgradeAsync"/>.
		/// </summary>
		public bool FirmwareUpgrade { get; }

		/// <summary>
		/// Collection of supported ONVIF version advertised by the device as number pairs(major version, minor version).
		/// </summary>
		public IReadOnlyList<Version> SupportedVersions { get; }

		/// <summary>
		/// Indicates that devices supports firmware upgrade via HTTP. This does not replace or change support of StartFirmwareUpgrade. <br/>
		/// If this capability is supported then the capability HttpFirmwareUpdate must also be supported.
		/// </summary>
		public bool HttpFirmwareUpgrade { get; }

		/// <summary>
		/// Indicates that the devices supports system backup via its backup file. 
		/// This does not affect or change the support of the <see cref="SystemBackup"/>. 
		/// If this capability supported then the capability HttpFirmwareUpdate must also be supported.
		/// </summary>
		public bool HttpSystemBackup { get; }

		/// <summary>
		/// Indicates that the devices supports system logging via its backup file.
		/// This does not affect or change the support of the <see cref="SystemLogging"/>.
		/// If this capability supported then the capability HttpFirmwareUpdate must also be supported.
		/// </summary>
		public bool HttpSystemLogging { get; }

		/// <summary>
		/// Indicates support for retrieving support information from a device via HTTP.
		/// </summary>
		public bool HttpSupportInformation { get; }
	}
}

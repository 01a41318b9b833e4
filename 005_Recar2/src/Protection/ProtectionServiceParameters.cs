using Dalledor;


namespace Recar2.Protection
{
	internal sealed class ProtectionServiceParameters
	{
		public ProgramKind ProgramKind { get; set; }

		public bool AllowRemoteDongles { get; set; }

		[CanBeNull]
		public IProtectionActivateController? ProtectionActivateController { get; set; }

		/// <summary>
		/// When set, the constructor does not touch the dongle. Initialize must then be called
		/// explicitly.
		/// </summary>
		public bool DelayInitialization { get; set; }

		public bool AllowMultipleInstances { get; set; }

		/// <summary>
		/// Location of the license files.
		/// If null, file search is performed in the directory where the application is
		/// currently running.
		/// </summary>
		[CanBeNull]
		public string? LicenseFileLocation { get; set; }
	}
}

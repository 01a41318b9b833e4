using System.IO;
using Dalledor.AppUtility;
using Dalledor.AppUtility.Guardant;
using Recar2.ActivateTrial;
using Xunit;

namespace Recar2.Tests.Recar2ActivateTrial
{
	using Core = global::Recar2.ActivateTrial.Core;

	// The Guardant libraries here are the stand-ins of stubs/grdapi and stubs/grdspactivate (x64/ beside
	// Recar2.Parts.dll): no dongle is attached and no activation service can be reached.
	public class CoreTests
	{
		[Fact]
		public void CoreFindsNoTrialDongleAndRefusesActivationWithoutTheTrialLicenceData()
		{
			// As MainForm calls it: the search on load, then Activate with the proxy box unchecked.
			using (var core = new Core())
			{
				Assert.False(core.TryFoundTrialGuardant());

				// The maker's trial licence data (resource trial.sdk.grdvd) is not in this build.
				var error = Assert.Throws<ProtectionException>(() => core.ActivateTrial(null, null));
				Assert.Equal(ProtectionErrorCode.LicenseFileNotFound, error.ErrorCode);
			}
		}

		[Fact]
		public void ActivationLibraryIsLoadedAndRefusesTheRequest()
		{
			// The call Core.ActivateTrial makes with the copied licence file; the refusal is not the
			// "trial re-activation expired" code (134) that Core turns into ActivationExpired.
			var licence = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(licence, new byte[] { 1, 2, 3 });
				var error = Assert.Throws<GuardantException>(() => GuardantSp.Activate(licence, "YOUR-TRIAL-ACTIVATION-SERIAL"));
				Assert.Equal(137u, error.ErrorCode);
			}
			finally
			{
				File.Delete(licence);
			}
		}
	}
}

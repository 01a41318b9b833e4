using System;
using System.IO;
using Recar2.Core;
using Recar2.Protection;
using Xunit;

namespace Recar2.Tests.Recar2Protection
{
	// The Guardant API is the stand-in of stubs/grdapi (x64/grdapi.dll beside Recar2.Parts.dll),
	// which finds no dongle. The service is made as ImageCore's BaseCore makes it, from the
	// parameters an ImageCore caller passes.
	public class ProtectionServiceTests
	{
		private static ProtectionServiceParameters FromImageCoreParameters(ImageCoreInitializationParameters initializationParameters, IProtectionActivateController controller = null)
		{
			var kernelParameters = new KernelInitializationParameters();
			initializationParameters.SaveTo(kernelParameters);
			return new ProtectionServiceParameters
			{
				ProgramKind = kernelParameters.ProgramKind,
				AllowRemoteDongles = false,
				ProtectionActivateController = controller,
				LicenseFileLocation = initializationParameters.LicenseFileLocation
			};
		}

		// The service takes the single-instance mutex owned by the calling thread; mono keeps a named
		// mutex while its owning thread lives, even once the handle is closed, so each attempt runs
		// on a thread of its own.
		private static ProtectionException Refusal(ProtectionServiceParameters parameters) =>
			Refusal(() => new ProtectionService(parameters).Dispose());

		private static ProtectionException Refusal(Action create)
		{
			Exception error = null;
			var thread = new System.Threading.Thread(() =>
			{
				try { create(); }
				catch (Exception e) { error = e; }
			});
			thread.Start();
			thread.Join();
			return Assert.IsType<ProtectionException>(error);
		}

		private static ImageCoreInitializationParameters ImageCoreParameters(TrialDelegate trialDelegate = null)
		{
			var directory = Path.Combine(Path.GetTempPath(), "recar2-protection-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			return new ImageCoreInitializationParameters
			{
				ConfigFilename = Path.Combine(directory, "recar2.cfg"),
				LogDirectory = directory,
				LicenseFileLocation = directory,
				TrialDelegate = trialDelegate
			};
		}

		[Fact]
		public void WithoutADongleTheLicenceCheckRefusesTheCore()
		{
			var parameters = FromImageCoreParameters(ImageCoreParameters());

			var error = Refusal(parameters);

			Assert.Equal(ProtectionErrorCode.GuardantNotDetected, error.ErrorCode);
			Assert.False(error.IsSilent);
		}

		[Fact]
		public void CreatingTheImageCoreWithoutADongleFailsWithTheLicenceError()
		{
			// As a program using the SDK's still-image core creates it: BaseCore's platform and
			// runtime checks pass here, the protection service refuses, and the caller gets its
			// error, not a kernel.
			var error = Refusal(() => new ImageCore(ImageCoreParameters()).Dispose());

			Assert.Equal(ProtectionErrorCode.GuardantNotDetected, error.ErrorCode);
		}

		[Fact]
		public void DecliningTheTrialOfferRefusesSilently()
		{
			var states = new System.Collections.Generic.List<TrialState>();
			var initializationParameters = ImageCoreParameters((state, left) => { states.Add(state); return false; });
			var parameters = FromImageCoreParameters(initializationParameters, new ProtectionActivateController(initializationParameters.TrialDelegate));

			var error = Refusal(parameters);

			// No dongle, so the trial is offered once; the caller declines and no error is shown.
			Assert.Equal(TrialState.NonActivate, Assert.Single(states));
			Assert.Equal(ProtectionErrorCode.GuardantNotDetected, error.ErrorCode);
			Assert.True(error.IsSilent);
		}
	}
}

using System;
using Dalledor.AppUtility;
using Xunit;

namespace Recar2.Tests.Guardant
{
	// The Guardant API here is the stand-in of stubs/grdapi (x64/grdapi.dll beside Recar2.Parts.dll):
	// no dongle is attached to this machine.
	public class GuardantProtectionTests
	{
		[Fact]
		public void DongleSearchFindsNoDongleAndTheLicenceLoginIsRefused()
		{
			// As the licence check at a program's start joins it: search for the product's dongle,
			// then log in to it.
			using (var protection = new GuardantProtection(new DongleSearchFilter { ProgramNumber = 104, ProgramVersion = 0, Scope = GuardantSearchScope.Local }))
			{
				Assert.Null(protection.ActiveDongle);
				Assert.False(protection.FindFirstDongle());
				Assert.False(protection.FindNextDongle());

				var error = Assert.Throws<InvalidOperationException>(() => protection.Login());
				Assert.Equal("Dongle not found.", error.Message);
				Assert.False(protection.IsLoggedIn);
			}
		}

		[Fact]
		public void CryptoStreamRefusesToEncryptWithoutALogin()
		{
			using (var protection = new GuardantProtection(new DongleSearchFilter { ProgramNumber = 104 }))
			using (var target = new System.IO.MemoryStream())
			{
				var stream = GuardantCryptoStream.CreateEncryptStream(target, protection, blockSize: 4);
				stream.Write(new byte[3], 0, 3);

				// The partial block is encrypted only when flushed, and that needs a logged-in dongle.
				Assert.Throws<InvalidOperationException>(() => stream.Flush());
				Assert.Equal(0, target.Length);
			}
		}

		[Fact]
		public void PollerStartedAgainFromItsFailureHandlerKeepsRunning()
		{
			// With no dongle the first check fails; the CheckFailed handler, run on the polling
			// thread, starts polling again.
			using (var protection = new GuardantProtection(new DongleSearchFilter { ProgramNumber = 104 }))
			using (var poller = new GuardantStatusPoller(protection) { PollInterval = TimeSpan.FromMilliseconds(10) })
			using (var restarted = new System.Threading.ManualResetEventSlim())
			{
				System.Threading.Thread failedThread = null;
				poller.CheckFailed += (sender, e) =>
				{
					if (failedThread != null)
						return;
					failedThread = System.Threading.Thread.CurrentThread;
					poller.PollInterval = TimeSpan.FromSeconds(5);
					poller.Start();
					restarted.Set();
				};
				poller.Start();

				Assert.True(restarted.Wait(5000));
				failedThread.Join();
				Assert.True(poller.IsRunning);
				poller.Stop();
				Assert.False(poller.IsRunning);
			}
		}
	}
}

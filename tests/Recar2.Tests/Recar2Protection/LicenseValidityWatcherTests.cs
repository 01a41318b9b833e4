/*
 * Tests that LicenseValidityWatcher checks the licence through the service's ValidAllowDate as
 * soon as it is made, then once each period, and stops after disposal; made with autoStart false,
 * it checks nothing until Start. CountingService counts each check with an interlocked increment
 * and releases a semaphore, so the test thread can wait for the first check and read the count
 * while the watcher's calls arrive on another thread.
 */
using System;
using System.Threading;
using Recar2.Core;
using Recar2.Models;
using Recar2.Protection;
using Xunit;

namespace Recar2.Tests.Recar2Protection
{
	public class LicenseValidityWatcherTests
	{
		[Fact]
		public void WatcherChecksTheLicenceAtOnceAndEveryPeriodUntilDisposed()
		{
			var service = new CountingService();
			using (var watcher = new LicenseValidityWatcher(service, TimeSpan.FromMilliseconds(50)))
			{
				// The semaphore is released by every check, so this wait ends at the first one;
				// the 5 s bound stops a watcher that never checks from hanging the run.
				Assert.True(service.Checked.Wait(TimeSpan.FromSeconds(5)));
				// SpinUntil returns false on timeout rather than throwing, so the next assert does
				// the check: three calls means the first one plus at least two periods.
				SpinWait.SpinUntil(() => service.Count >= 3, TimeSpan.FromSeconds(5));
				Assert.True(service.Count >= 3);
			}

			var count = service.Count;
			Thread.Sleep(200);
			// 200 ms is four 50 ms periods, so a timer left running would add several calls; the
			// range allows one call at most.
			Assert.InRange(service.Count, count, count + 1);
		}

		[Fact]
		public void WatcherMadeStoppedChecksNothingUntilStarted()
		{
			var service = new CountingService();
			using (var watcher = new LicenseValidityWatcher(service, TimeSpan.FromMilliseconds(20), autoStart: false))
			{
				// 100 ms covers five 20 ms periods, so a watcher that had started would have
				// counted by now.
				Thread.Sleep(100);
				Assert.Equal(0, service.Count);
				watcher.Start();
				Assert.True(service.Checked.Wait(TimeSpan.FromSeconds(5)));
			}
		}

		// Only ValidAllowDate is called by the watcher.
		private sealed class CountingService : IProtectionService
		{
			private int _count;
			public readonly SemaphoreSlim Checked = new SemaphoreSlim(0);
			/// <summary>
			/// The count is written by the watcher's calls and read here by the test thread, hence
			/// the volatile read.
			/// </summary>
			public int Count => Volatile.Read(ref _count);
			public void ValidAllowDate() { Interlocked.Increment(ref _count); Checked.Release(); }

			/// <summary>
			/// The event accessors ignore handlers, so subscribing to them does not throw.
			/// </summary>
			public event EventHandler DonglePulled { add { } remove { } }
			public event EventHandler DongleInserted { add { } remove { } }
			public bool IsDemoVersion => throw new NotSupportedException();
			public bool IsEnabledSpeedMeasure => throw new NotSupportedException();
			public bool IsSpecialTransportAvailable => throw new NotSupportedException();
			public int ClientLimit => throw new NotSupportedException();
			public double? FpsLimit => throw new NotSupportedException();
			public int ImageProcessMinDuration => throw new NotSupportedException();
			public TimeSpan TimeInterval => throw new NotSupportedException();
			public int ImageCountLimit => throw new NotSupportedException();
			public int IODeviceCountLimit => throw new NotSupportedException();
			public int LEDPanelsCountLimit => throw new NotSupportedException();
			public int CardReaderCountLimit => throw new NotSupportedException();
			public int RfidReaderCountLimit => throw new NotSupportedException();
			public int CheckpointCountLimit => throw new NotSupportedException();
			public int SmartCameraCountLimit => throw new NotSupportedException();
			public TimeSpan TrialTimeLimit => throw new NotSupportedException();
			public TimeSpan LicenseLeftTime => throw new NotSupportedException();
			public DateTime UpdatePeriodLimitDate => throw new NotSupportedException();
			public TimeSpan UpdatePeriodLeftTime => throw new NotSupportedException();
			public TechSupportKind TechSupportKind => throw new NotSupportedException();
			public DateTime TechSupportLimitDate => throw new NotSupportedException();
			public TimeSpan TechSupportLeftTime => throw new NotSupportedException();
			public uint? DongleId => throw new NotSupportedException();
			public string GetOwner() => throw new NotSupportedException();
			public IDecoder GetDecoder() => throw new NotSupportedException();
			public int GetVideoChannelsCount(ChannelIntend intend, int requestedCount) => throw new NotSupportedException();
			public SignaturePermission VerifySignature(Signature signature) => throw new NotSupportedException();
		}
	}
}

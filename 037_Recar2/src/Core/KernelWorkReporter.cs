/*
 * Writes periodic work reports for the recognition kernel to the "WorkReport" log. A thread-pool
 * timer fires at once and then at every interval, five minutes by default. Each report gives the
 * process memory usage and, for each video channel that has data, its missed-frame share and FPS.
 * A report is also written when the kernel's state becomes Stopped, and one last report is written
 * on disposal before the timer is torn down.
 */
namespace Recar2.Core
{
    using System;
    using System.Threading;
    using Dalledor;
    using Dalledor.Diagnostics.Logs;
    using Dalledor.Framework;
    using Recar2.Controllers;
    using Recar2.ProcessUnit;
    using Recar2.Shared;

    internal sealed class KernelWorkReporter : IKernelWorkReporter, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLog("WorkReport");

        private readonly Kernel _kernel;
        private readonly Timer _timer;
        private bool _isDisposed;

        public KernelWorkReporter([NotNull] Kernel kernel, TimeSpan interval)
        {
            Verify.Argument.IsNotNull(kernel, nameof(kernel));
            Log.Info("Recognition kernel loaded.");
            _kernel = kernel;
            _kernel.StateChanged += OnKernelStateChanged;
            // Due time zero makes the first report run immediately on a thread-pool thread.
            _timer = new Timer(OnLog, null, TimeSpan.Zero, interval);
        }

        public KernelWorkReporter(Kernel kernel)
            : this(kernel, TimeSpan.FromMinutes(5))
        {
        }

        public void Dispose()
        {
            // A second Dispose call does nothing.
            if (_isDisposed)
                return;

            // The handler is removed first so a late state change cannot trigger a report during
            // teardown. A final report is then taken while the kernel is still reachable.
            _kernel.StateChanged -= OnKernelStateChanged;
            OnLog(null);
            _timer.Dispose();
            Log.Info("Recognition kernel unloaded.");
            _isDisposed = true;
        }

        private void OnKernelStateChanged(object sender, KernelStateChangedEventArgs e)
        {
            if (e.NewState == KernelState.Stopped)
                OnLog(this);
        }

        private void OnLog(object state)
        {
            Log.InfoFormat(SystemInfo.GetMemoryUsageText());
            foreach (var channel in _kernel.VideoChannels)
            {
                var performance = channel.ProcessUnit?.PerformanceData;
                if (performance == null)
                    continue;

                // Channels with no frames are skipped, which also avoids dividing by zero in the
                // percentage below.
                if (performance.TotalFrameCount == 0)
                    continue;

                // Example: 30 missing of 1200 frames is logged as "missing 30 frames from 1200
                // (2.5%)".
                Log.Info(
                    $"{channel}: missing {performance.MissingFrameCount} frames from {performance.TotalFrameCount} ({performance.MissingFrameCount / (double)performance.TotalFrameCount * 100:0.0}%). FPS: {performance.Fps:0.000}.");
            }
        }
    }
}

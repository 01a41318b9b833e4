/*
 * Probes IP addresses by running the configured service scanners, in list order, against one
 * shared AddressScanContext per address. The single-address overload probes one address directly.
 * The range overload walks every address of every range and keeps at most MaxParallelProbes probes
 * running at once. As each probe finishes it collects the result, passes it or its failure to the
 * optional observer, and reports progress. Scanner order matters, because a scanner reads results
 * that earlier scanners stored in the same context.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Discovers network enabled devices using set of service scanners.
    /// </summary>
    public sealed class NetworkScanner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkScanner" /> class.
        /// </summary>
        /// <param name="scanners">The scanners.</param>
        /// <exception cref="ArgumentNullException"><paramref name="scanners" /> is <see langword="null" />.</exception>
        public NetworkScanner(IReadOnlyList<IServiceScanner> scanners)
        {
            Verify.Argument.IsNotNull(scanners, nameof(scanners));
            // The list is kept as given and shared by every probe, and its order is the order in
            // which the scanners run for each address.
            Scanners = scanners;
        }

        /// <summary>
        /// Gets the service scanners.
        /// </summary>
        private IReadOnlyList<IServiceScanner> Scanners { get; }

        /// <summary>
        /// Asynchronously probes single IP address.
        /// </summary>
        /// <param name="address">The target address.</param>
        /// <param name="auth">The authentication credentials.</param>
        /// <param name="options">The scanning options.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task<IAddressScanResult> ScanAsync(IPAddress address, AddressScanAuth auth, AddressScanOptions options, CancellationToken cancellationToken)
        {
            // A null address or options throws from the context constructor here, synchronously,
            // rather than through the returned task.
            var context = new AddressScanContext(address, auth, options);
            return ProbeAddressAsync(Scanners, context, cancellationToken);
        }

        /// <summary>
        /// Asynchronously scans range of IP addresses.
        /// </summary>
        /// <param name="ranges">The ranges.</param>
        /// <param name="auth">The authentication credentials.</param>
        /// <param name="options">The scanning options.</param>
        /// <param name="observer">The result observer.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Found network enabled devices.</returns>
        public async Task<IReadOnlyList<IAddressScanResult>> ScanAsync(IReadOnlyCollection<IPAddressRange> ranges, AddressScanAuth auth, AddressScanOptions options, IObserver<IAddressScanResult> observer, IProgress<AddressScanProgress> progress, CancellationToken cancellationToken)
        {
            // Progress is counted in addresses: total is the sum of all range counts, and (0,
            // total) is reported before any probe starts.
            int total = ranges.Sum(r => r.Count);
            int processedCount = 0;
            progress?.Report(new AddressScanProgress(processedCount, total));
            var tasks = new List<Task<IAddressScanResult>>(options.MaxParallelProbes);
            var results = new List<IAddressScanResult>();
            foreach (var range in ranges)
            {
                foreach (var address in range)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // This is a sliding window: once it is full, one finished probe must be taken
                    // out before the next starts. Example with three addresses and
                    // MaxParallelProbes 2: the first two start, the third waits until one finishes
                    // (progress 1 of 3), and the remaining two are drained after the loops.
                    while(tasks.Count >= options.MaxParallelProbes)
                    {
                        var task = await Task.WhenAny(tasks).ConfigureAwait(false);
                        tasks.Remove(task);
                        // A canceled probe yields neither a result nor an error, but it still
                        // counts as processed below. A faulted task hands the observer its
                        // AggregateException.
                        switch (task.Status)
                        {
                            case TaskStatus.RanToCompletion:
                                if (task.Result != null)
                                {
                                    results.Add(task.Result);
                                    observer?.OnNext(task.Result);
                                }
                                break;
                            case TaskStatus.Faulted:
                                observer?.OnError(task.Exception);
                                break;
                        }
                        // Cancellation exits by throwing, so OnCompleted is not called and probes
                        // already started are not awaited.
                        cancellationToken.ThrowIfCancellationRequested();
                        ++processedCount;
                        progress?.Report(new AddressScanProgress(processedCount, total));
                    }
                    var context = new AddressScanContext(address, auth, options);
                    tasks.Add(ProbeAddressAsync(Scanners, context, cancellationToken));
                }
            }
            if (tasks.Count > 0)
            {
                // Leftover probes are awaited in list order, not in completion order. Here await
                // rethrows the probe's own exception rather than an AggregateException.
                for (int i = 0; i < tasks.Count; ++i)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    try
                    {
                        var result = await tasks[i].ConfigureAwait(false);
                        if (result != null)
                        {
                            results.Add(result);
                            observer?.OnNext(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        observer?.OnError(ex);
                    }
                    cancellationToken.ThrowIfCancellationRequested();
                    ++processedCount;
                    progress?.Report(new AddressScanProgress(processedCount, total));
                }
            }
            // This is reached only when every address was processed without cancellation. Faulted
            // probes have already gone to OnError, and OnCompleted still follows them.
            observer?.OnCompleted();
            return results;
        }

        /// <summary>
        /// Scanners run one after another, never in parallel, so each one sees what earlier ones
        /// stored. An exception from a scanner faults the whole probe and skips the later scanners.
        /// The result returned is the context itself.
        /// </summary>
        private static async Task<IAddressScanResult> ProbeAddressAsync(IReadOnlyList<IServiceScanner> scanners,
            AddressScanContext context,
            CancellationToken cancellationToken)
        {
            foreach (var scanner in scanners)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await scanner.ScanAsync(context, cancellationToken).ConfigureAwait(false);
            }
            return context;
        }
    }
}

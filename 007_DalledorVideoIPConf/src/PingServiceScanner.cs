using System;
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Service scanner implementation which probes via ping.
    /// </summary>
    public class PingServiceScanner : IServiceScanner
    {
        /// <summary>
        /// Gets the scaner name.
        /// </summary>
        public string Name => "ping";

        /// <summary>
        /// Asynchronously scans the service probing specified address.
        /// </summary>
        /// <param name="context">The scan context.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public async Task ScanAsync(IAddressScanContext context, CancellationToken cancellationToken)
        {
            // Always stores the reply, even when the status is not Success. Later scanners test
            // the status themselves.
            Verify.Argument.IsNotNull(context, nameof(context));
            using var ping = new Ping();
            // PingTimeout is in milliseconds.
            var result = await ping.SendPingAsync(context.Address, context.Options.PingTimeout).ConfigureAwait(false);
            context.SetResult(result);
        }
    }
}

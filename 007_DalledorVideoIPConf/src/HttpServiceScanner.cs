using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System;
using System.Net;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Service scanner implementation which performs HTTP request
    /// </summary>
    public class HttpServiceScanner : IServiceScanner
    {
        /// <summary>
        /// Gets the scaner name.
        /// </summary>
        public string Name => "http";

        /// <summary>
        /// Asynchronously scans the service probing specified address.
        /// </summary>
        /// <param name="context">The scan context.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public async Task ScanAsync(IAddressScanContext context, CancellationToken cancellationToken)
        {
            // Runs only after a successful ping result. An address that did not answer the ping
            // gets no HTTP result at all.
            Verify.Argument.IsNotNull(context, nameof(context));
            bool Success(PingReply ping) => ping.Status == IPStatus.Success;
            if(!context.HasResult<PingReply>(Success))
                return;

            var request = WebRequest.CreateHttp($"http://{context.Address}/");
            // HttpTimeout is in milliseconds.
            request.Timeout = context.Options.HttpTimeout;
            try
            {
                // Any failure is stored rather than thrown, including error status codes reported
                // as exceptions, so one address cannot fault the whole scan.
                using var response = await request.GetResponseAsync().ConfigureAwait(false);
                context.SetResult(HttpScanResult.FromResponse(response));
            }
            catch (Exception ex)
            {
                context.SetResult(HttpScanResult.FromException(ex));
            }
        }
    }
}

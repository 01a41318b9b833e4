/*
 * Checks whether an address accepts TCP connections on port 554, the standard RTSP port. It runs
 * only after a successful ping and after any HTTP result, including a failed one, has been stored.
 * A connection made within one second stores an empty RtspScanResult; otherwise nothing is stored.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using Dalledor;
using System.Net;
using System.Net.Sockets;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Service scanner implementation which probes via RTSP protocol.
    /// </summary>
    public class RtspServiceScanner : IServiceScanner
    {
        /// <summary>
        /// Gets the scaner name.
        /// </summary>
        public string Name => "RTSP";

        /// <summary>
        /// Unlike the ONVIF scanner, this accepts an HttpScanResult that holds an exception; it
        /// only requires that the HTTP scanner stored something.
        /// </summary>
        private static bool HasPrerequisites(IAddressScanContext context)
        {
            bool Success(PingReply ping) => ping.Status == IPStatus.Success;
            if (!context.HasResult<PingReply>(Success))
                return false;
            if(!context.HasResult<HttpScanResult>())
                return false;
            return true;
        }

        /// <summary>
        /// One completed task holding null is shared as the return value whenever no work is done.
        /// </summary>
        private static readonly Task<RtspScanResult> NoResult = Task.FromResult((RtspScanResult)null);

        /// <summary>
        /// Asynchronously scans the service probing specified address.
        /// </summary>
        /// <param name="context">The scan context.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public Task ScanAsync(IAddressScanContext context, CancellationToken cancellationToken)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            if(!HasPrerequisites(context))
                return NoResult;
            var hostep = new IPEndPoint(context.Address, 554);
            // The connect runs on a pool thread because it blocks. Task.Run unwraps the returned
            // inner task, so callers see a single task.
            return Task.Run(() => 
            {
                try
                {
                    
                    // The socket is IPv4-only; a failure to create or use it is swallowed by the
                    // catch below.
                    var socket = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                    socket.ReceiveTimeout = 2000;
                    using(socket)
                    {
                        var result = socket.BeginConnect(hostep, null, null);

                        // Waits up to 1000 ms. EndConnect is called only if the attempt finished
                        // in time, and a refused connection throws there and leaves no result.
                        if (result.AsyncWaitHandle.WaitOne(1_000))
                            socket.EndConnect(result);

                        if(socket.Connected)
                        {
                            // The result only records that a connection succeeded; no RTSP request
                            // is sent.
                            context.SetResult(new RtspScanResult());
                        }
                    }
                }
                catch
                {}
                return NoResult;
            });
        }
    }
}

/*
 * Checks whether a camera answers at a configured address, with the protocol choosing the test.
 * For RTSP, the host name is resolved to an endpoint and a DESCRIBE request is sent over one TCP
 * socket. A 401 reply is answered once through AuthProvider on the same socket with the next CSeq.
 * Responses are read in 1024-byte chunks into a ResponseParser until it reports completion, with a
 * two-second receive timeout per read.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using Dalledor;

namespace Dalledor.Video.IPConf
{
    public static class ConnectionStringTester
    {
        public static TestResult TestConnectionString(IPCameraConnectionConfiguration configuration)
        {
            Verify.Argument.IsNotNull(configuration, nameof(configuration));

            // Protocol is compared in lower case, so 'RTSP' and 'rtsp' both reach TestRTSP; any
            // other protocol gives NotSupported.
            switch (configuration.Protocol.ToLower())
            {
                case "http": return TestHTTP(configuration);
                case "rtsp": return TestRTSP(configuration);
                default: return TestResult.NotSupported;
            }
        }

        private static TestResult TestHTTP(IPCameraConnectionConfiguration configuration)
        {
            return TestResult.Success;
        }

        private static IPEndPoint TryParseEndpoint(string hostName, int defaultPort)
        {
            var index = hostName.LastIndexOf(':');
            if (index >= 0)
            {
                if (!int.TryParse(hostName.Substring(index + 1),
                    System.Globalization.NumberStyles.Integer,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out defaultPort))
                    return null;
                hostName = hostName.Substring(0, index);
            }

            if (!IPAddress.TryParse(hostName, out var address))
            {
                var addresses = Dns.GetHostAddresses(hostName);
                if (addresses == null || addresses.Length == 0)
                    return null;
                address = addresses[0];
            }

            return new IPEndPoint(address, defaultPort);
        }

        private static RtspResponse SendRequest(IPEndPoint endpoint, string request)
        {
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
            {
                ReceiveTimeout = 2000
            };
            using (socket)
            {
                socket.Connect(endpoint);
                return SendRequest(socket, request);
            }
        }

        private static RtspResponse SendRequest(Socket socket, string request)
        {
            // Returns null when nothing is sent, when a read times out or fails, or when the peer
            // closes before the parser completes.
            if (socket.Send(Encoding.ASCII.GetBytes(request)) <= 0)
                return null;
            var parser = new ResponseParser();
            do
            {
                var buffer = new byte[1024];
                int count;
                try
                {
                    count = socket.Receive(buffer, buffer.Length, SocketFlags.None);
                }
                catch (SocketException)
                {
                    return null;
                }
                if (count <= 0)
                    return null;
                parser.Feed(new ArraySegment<byte>(buffer, 0, count));
            } while (!parser.IsCompleted);
            
            return parser.GetResult();
        }

        private static TestResult TestRTSP(IPCameraConnectionConfiguration configuration)
        {
            var request = string.Empty;
            RtspResponse response;
            var success = false;
            try
            {
                // HostName may carry a port; it goes into the URI as written, while the endpoint
                // uses 554 only when none is given.
                var uri = $"{configuration.Protocol}://{configuration.HostName}/{configuration.RelativeUrl}";

                var endpoint = TryParseEndpoint(configuration.HostName, 554);

                using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
                {
                    ReceiveTimeout = 2000
                })
                {
                    socket.Connect(endpoint);

                    var requestBuilder = new RtspRequestBuilder
                    {
                        Method = "DESCRIBE",
                        Uri = uri,
                        CSeq = 0
                    };

                    requestBuilder.AddHeader("Accept", "*/*");
                    request = requestBuilder.Build();
                    response = SendRequest(socket, request);
                    // Without a username a 401 is a failure. With one, the builder gains an
                    // Authorization header and is resent with CSeq raised to 1.
                    if (response.StatusCode == 401)
                    {
                        if (string.IsNullOrEmpty(configuration.Username))
                            return TestResult.Failure;
                        var authProvider = new AuthProvider(configuration.Username, configuration.Password);
                        if (authProvider.TryAuthenticate(response, requestBuilder) == null)
                            return TestResult.Failure;
                        ++requestBuilder.CSeq;
                        request = requestBuilder.Build();
                        response = SendRequest(socket, request);
                    }

                    // Only a 200 counts as success. Any exception, such as from an unresolvable
                    // endpoint or a missing response, is caught and reported as Failure.
                    success = response.StatusCode == 200;
                }
            }
            catch
            {
                // Failed
            }

            if (!success)
                return TestResult.Failure;

            return TestResult.Success;
        }
    }
}

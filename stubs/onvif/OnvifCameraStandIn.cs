// Stand-in for an ONVIF IP camera, which can't be had here. It listens on a loopback address only
// (127.0.0.1 unless another 127.x.y.z is given), on free ports unless told otherwise, and answers
// from the requests it gets:
//  - SOAP 1.2 over HTTP at /onvif/device_service and /onvif/media_service: GetSystemDateAndTime
//    (its clock), GetDeviceInformation (what the stand-in reports about itself), GetCapabilities
//    (its service addresses, built from the Host the request came to), GetProfiles (one profile per
//    stream name it was given), GetStreamUri (an rtsp:// address on its own RTSP port for the
//    profile asked), GetSnapshotUri (a picture of the HTTP camera stand-in of stubs/ipcamera, which
//    it runs beside itself for the pictures); a profile token it has not gets a NoProfile fault,
//    any other operation an ActionNotSupported fault. With a user name set, a request without a
//    valid WS-Security UsernameToken digest gets a 401 NotAuthorized fault.
//  - Any other HTTP GET gets a small HTML page (what a camera's web interface answers).
//  - RTSP on its own port, which a real client (FFmpeg) plays: DESCRIBE of one of its streams gets
//    200 with an SDP for RTP/JPEG (payload type 26), another path 404; SETUP is answered RTP/AVP/TCP
//    interleaved, and a SETUP asking UDP gets 461 so the client asks TCP; after PLAY the HTTP camera
//    stand-in's pictures of the stream go on the same connection, 5 a second, as RTP/JPEG packets
//    (RFC 2435: the JPEG's quantization tables with Q=255, its scan data) in '$' framing, until
//    TEARDOWN or close. With a user name set, each request asks for HTTP-Basic-style authorization
//    first (401).
//  - WS-Discovery on UDP at its own port: a Probe whose Types are empty or name
//    NetworkVideoTransmitter gets a ProbeMatches answer to the sender (RelatesTo = its MessageID,
//    XAddrs = its device service); other packets get nothing.
// Everything it received is kept in Requests (operation names, RTSP methods, probes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Stubs.Onvif
{
    /// <summary>
    /// Plays an ONVIF IP camera on a loopback address. The constructor opens the RTSP and UDP
    /// sockets on free ports, starts the picture camera and the HTTP listener, and only then starts
    /// one background thread each for HTTP, RTSP and discovery. HTTP requests and RTSP connections
    /// are served on the thread pool, and discovery datagrams on their own thread. All threads log
    /// into one locked list. Dispose sets the shared stop flag before closing the sockets, so each
    /// loop's failed wait ends quietly. After a PLAY, another thread writes RTP on the RTSP
    /// connection, and both writers lock the stream so replies and packets never interleave
    /// mid-frame.
    /// </summary>
    public sealed class OnvifCameraStandIn : IDisposable
    {
        private const string Soap = "http://www.w3.org/2003/05/soap-envelope";
        private const string Tds = "http://www.onvif.org/ver10/device/wsdl";
        private const string Trt = "http://www.onvif.org/ver10/media/wsdl";
        private const string Tt = "http://www.onvif.org/ver10/schema";
        private const string Ter = "http://www.onvif.org/ver10/error";
        private const string Wsa = "http://schemas.xmlsoap.org/ws/2004/08/addressing";
        private const string Wsd = "http://schemas.xmlsoap.org/ws/2005/04/discovery";
        private const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        private readonly HttpListener _http = new HttpListener();
        private readonly Stubs.IpCamera.IpCameraStandIn _pictures;
        private readonly TcpListener _rtsp;
        private readonly UdpClient _udp;
        private readonly List<string> _requests = new List<string>();
        private readonly string[] _streams;
        private volatile bool _stopped;

        /// <param name="manufacturer">What it reports as its maker.</param>
        /// <param name="model">What it reports as its model.</param>
        /// <param name="streams">Its stream names: each is a profile token and an RTSP path.</param>
        /// <param name="host">The loopback address it listens on.</param>
        /// <param name="httpPort">Its HTTP port; 0 takes a free one.</param>
        public OnvifCameraStandIn(string manufacturer, string model, string[] streams,
            string userName = null, string password = null, string host = "127.0.0.1", int httpPort = 0)
        {
            if (!IPAddress.Parse(host).ToString().StartsWith("127.", StringComparison.Ordinal))
                throw new ArgumentException("The stand-in listens on a loopback address only.", nameof(host));
            Manufacturer = manufacturer;
            Model = model;
            _streams = streams;
            UserName = userName;
            Password = password;
            Host = host;
            var address = IPAddress.Parse(host);

            _rtsp = new TcpListener(address, 0);
            _rtsp.Start();
            RtspPort = ((IPEndPoint)_rtsp.LocalEndpoint).Port;

            _udp = new UdpClient(new IPEndPoint(address, 0));
            DiscoveryEndPoint = (IPEndPoint)_udp.Client.LocalEndPoint;

            _pictures = new Stubs.IpCamera.IpCameraStandIn(userName, password);

            HttpPort = httpPort != 0 ? httpPort : FreePort(address);
            _http.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", host, HttpPort));
            _http.Start();

            Start(ListenHttp, "ONVIF stand-in HTTP");
            Start(ListenRtsp, "ONVIF stand-in RTSP");
            Start(ListenUdp, "ONVIF stand-in discovery");
        }

        public string Manufacturer { get; }
        public string Model { get; }
        public string UserName { get; }
        public string Password { get; }
        public string Host { get; }
        public int HttpPort { get; }
        public int RtspPort { get; }

        /// <summary>Where a WS-Discovery Probe is to be sent to reach the stand-in.</summary>
        public IPEndPoint DiscoveryEndPoint { get; }

        /// <summary>The device service address: "http://host:port/onvif/device_service".</summary>
        public Uri DeviceServiceUri => new Uri(string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/onvif/device_service", Host, HttpPort));

        public IReadOnlyList<string> Requests
        {
            get { lock (_requests) return _requests.ToArray(); }
        }

        public void Dispose()
        {
            _stopped = true;
            try { _http.Stop(); } catch (ObjectDisposedException) { }
            _http.Close();
            _rtsp.Stop();
            _udp.Close();
            _pictures.Dispose();
        }

        private void Log(string request)
        {
            lock (_requests)
                _requests.Add(request);
        }

        private static void Start(ThreadStart body, string name)
        {
            new Thread(body) { IsBackground = true, Name = name }.Start();
        }

        private static int FreePort(IPAddress address)
        {
            var probe = new TcpListener(address, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // ---- HTTP / SOAP ----

        private void ListenHttp()
        {
            while (!_stopped)
            {
                HttpListenerContext context;
                try
                {
                    context = _http.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => ServeHttp(context));
            }
        }

        private void ServeHttp(HttpListenerContext context)
        {
            try
            {
                var request = context.Request;
                if (request.HttpMethod != "POST")
                {
                    Log("GET " + request.Url.AbsolutePath);
                    Write(context.Response, 200, "text/html", "<html><body>" + Manufacturer + " " + Model + "</body></html>");
                    return;
                }

                XDocument soap;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    soap = XDocument.Parse(reader.ReadToEnd());
                var operation = soap.Root?.Element(XName.Get("Body", Soap))?.Elements().FirstOrDefault();
                Log(operation?.Name.LocalName ?? "(no operation)");

                if (UserName != null && operation?.Name.LocalName != "GetSystemDateAndTime" && !Authorized(soap))
                {
                    WriteFault(context.Response, 401, "Sender", "NotAuthorized", "Sender not authorized");
                    return;
                }

                var hostHeader = request.Url.Authority;
                var token = (string)operation?.Element(XName.Get("ProfileToken", Trt));
                if (token != null && !_streams.Contains(token))
                {
                    WriteFault(context.Response, 400, "Sender", "NoProfile", "The requested profile token does not exist");
                    return;
                }
                var answer = operation == null ? null : Answer(operation, hostHeader);
                if (answer == null)
                {
                    WriteFault(context.Response, 400, "Receiver", "ActionNotSupported", "Optional action not implemented");
                    return;
                }
                Write(context.Response, 200, "application/soap+xml; charset=utf-8", Envelope(answer).ToString(SaveOptions.DisableFormatting));
            }
            catch (Exception) when (_stopped)
            {
            }
            catch (HttpListenerException)
            {
            }
            catch (IOException)
            {
            }
        }

        private XElement Answer(XElement operation, string authority)
        {
            XNamespace tds = Tds, trt = Trt, tt = Tt;
            switch (operation.Name.LocalName)
            {
                case "GetSystemDateAndTime":
                    var now = DateTime.UtcNow;
                    return new XElement(tds + "GetSystemDateAndTimeResponse",
                        new XElement(tds + "SystemDateAndTime",
                            new XElement(tt + "DateTimeType", "NTP"),
                            new XElement(tt + "DaylightSavings", "false"),
                            new XElement(tt + "TimeZone", new XElement(tt + "TZ", "UTC0")),
                            DateTimeElement(tt + "UTCDateTime", now),
                            DateTimeElement(tt + "LocalDateTime", now)));
                case "GetDeviceInformation":
                    return new XElement(tds + "GetDeviceInformationResponse",
                        new XElement(tds + "Manufacturer", Manufacturer),
                        new XElement(tds + "Model", Model),
                        new XElement(tds + "FirmwareVersion", "stand-in"),
                        new XElement(tds + "SerialNumber", HttpPort.ToString(CultureInfo.InvariantCulture)),
                        new XElement(tds + "HardwareId", "stand-in"));
                case "GetCapabilities":
                    // The request's Category is not read and only Media capabilities come back,
                    // where an ONVIF device answers for the categories asked, Device among them.
                    return new XElement(tds + "GetCapabilitiesResponse",
                        new XElement(tds + "Capabilities",
                            new XElement(tt + "Media",
                                new XElement(tt + "XAddr", "http://" + authority + "/onvif/media_service"),
                                new XElement(tt + "StreamingCapabilities",
                                    new XElement(tt + "RTPMulticast", "false"),
                                    new XElement(tt + "RTP_TCP", "true"),
                                    new XElement(tt + "RTP_RTSP_TCP", "true")))));
                case "GetProfiles":
                    // Each profile carries only its token and name, with no video source or
                    // encoder configuration, unlike an ONVIF device's profiles.
                    return new XElement(trt + "GetProfilesResponse",
                        _streams.Select(s => new XElement(trt + "Profiles",
                            new XAttribute("token", s), new XAttribute("fixed", "true"),
                            new XElement(tt + "Name", s))));
                case "GetStreamUri":
                case "GetSnapshotUri":
                    var token = (string)operation.Element(trt + "ProfileToken");
                    // The request's StreamSetup is not read, so the address is always RTSP on this
                    // object's RTSP port, whatever transport or protocol the client asked for.
                    var uri = operation.Name.LocalName == "GetStreamUri"
                        ? string.Format(CultureInfo.InvariantCulture, "rtsp://{0}:{1}/{2}", Host, RtspPort, token)
                        : "http://" + _pictures.Address + "/snapshot/" + token + ".jpg";
                    return new XElement(trt + (operation.Name.LocalName + "Response"),
                        new XElement(trt + "MediaUri",
                            new XElement(tt + "Uri", uri),
                            new XElement(tt + "InvalidAfterConnect", "false"),
                            new XElement(tt + "InvalidAfterReboot", "false"),
                            new XElement(tt + "Timeout", "PT0S")));
                default:
                    return null;
            }
        }

        private static XElement DateTimeElement(XName name, DateTime time)
        {
            XNamespace tt = Tt;
            return new XElement(name,
                new XElement(tt + "Time", new XElement(tt + "Hour", time.Hour), new XElement(tt + "Minute", time.Minute), new XElement(tt + "Second", time.Second)),
                new XElement(tt + "Date", new XElement(tt + "Year", time.Year), new XElement(tt + "Month", time.Month), new XElement(tt + "Day", time.Day)));
        }

        /// <summary>The digest is Base64(SHA-1(nonce + created + password)).</summary>
        private bool Authorized(XDocument soap)
        {
            XNamespace wsse = Wsse, wsu = Wsu;
            var token = soap.Root?.Element(XName.Get("Header", Soap))?.Element(wsse + "Security")?.Element(wsse + "UsernameToken");
            if (token == null || (string)token.Element(wsse + "Username") != UserName)
                return false;
            var nonce = Convert.FromBase64String((string)token.Element(wsse + "Nonce") ?? "");
            var created = Encoding.UTF8.GetBytes((string)token.Element(wsu + "Created") ?? "");
            var password = Encoding.UTF8.GetBytes(Password ?? "");
            using (var sha1 = SHA1.Create())
            {
                var digest = sha1.ComputeHash(nonce.Concat(created).Concat(password).ToArray());
                return Convert.ToBase64String(digest) == (string)token.Element(wsse + "Password");
            }
        }

        private static XDocument Envelope(XElement body)
        {
            XNamespace e = Soap;
            return new XDocument(new XElement(e + "Envelope", new XAttribute(XNamespace.Xmlns + "e", Soap), new XElement(e + "Body", body)));
        }

        private static void WriteFault(HttpListenerResponse response, int status, string code, string subcode, string reason)
        {
            XNamespace e = Soap, ter = Ter;
            var fault = new XElement(e + "Fault",
                new XAttribute(XNamespace.Xmlns + "ter", Ter),
                new XElement(e + "Code",
                    new XElement(e + "Value", "e:" + code),
                    new XElement(e + "Subcode", new XElement(e + "Value", "ter:" + subcode))),
                new XElement(e + "Reason", new XElement(e + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), reason)));
            Write(response, status, "application/soap+xml; charset=utf-8", Envelope(fault).ToString(SaveOptions.DisableFormatting));
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        // ---- RTSP ----

        private void ListenRtsp()
        {
            while (!_stopped)
            {
                TcpClient client;
                try
                {
                    client = _rtsp.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => ServeRtsp(client));
            }
        }

        private void ServeRtsp(TcpClient client)
        {
            using (client)
            using (var playing = new CancellationTokenSource())
            {
                try
                {
                    var stream = client.GetStream();
                    while (!_stopped)
                    {
                        var requestLine = ReadRtspLine(stream);
                        if (string.IsNullOrEmpty(requestLine))
                            return;
                        var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        string line;
                        while (!string.IsNullOrEmpty(line = ReadRtspLine(stream)))
                        {
                            var colon = line.IndexOf(':');
                            if (colon > 0)
                                headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                        }
                        var parts = requestLine.Split(' ');
                        Log("RTSP " + requestLine);
                        headers.TryGetValue("CSeq", out var cseq);
                        var answer = AnswerRtsp(parts[0], parts.Length > 1 ? parts[1] : "", headers, cseq);
                        var bytes = Encoding.ASCII.GetBytes(answer);
                        lock (stream)
                            stream.Write(bytes, 0, bytes.Length);
                        if (parts[0] == "PLAY" && answer.StartsWith("RTSP/1.0 200", StringComparison.Ordinal))
                        {
                            var path = new Uri(parts[1]).AbsolutePath.Trim('/').Split('/')[0];
                            new Thread(() => SendFrames(stream, path, playing.Token)) { IsBackground = true, Name = "ONVIF stand-in RTP" }.Start();
                        }
                        else if (parts[0] == "TEARDOWN")
                            playing.Cancel();
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
                finally
                {
                    playing.Cancel();
                }
            }
        }

        /// <summary>Reads a line of a request; an interleaved packet the client sends between
        /// requests ('$', channel, 16-bit length: its RTCP reports) is passed over.</summary>
        private static string ReadRtspLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b == '$' && line.Length == 0)
                {
                    var header = ReadBytes(stream, 3);
                    ReadBytes(stream, header[1] << 8 | header[2]);
                }
                else if (b != '\r')
                    line.Append((char)b);
            }
            return b < 0 ? null : line.ToString();
        }

        private static byte[] ReadBytes(Stream stream, int count)
        {
            var bytes = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(bytes, read, count - read)) == 0)
                    throw new IOException("The client closed the connection.");
            return bytes;
        }

        private string AnswerRtsp(string method, string uri, Dictionary<string, string> headers, string cseq)
        {
            var sb = new StringBuilder();
            Uri parsed;
            // SETUP and PLAY name the stream's track ("main/track0") or the stream itself.
            var path = Uri.TryCreate(uri, UriKind.Absolute, out parsed) ? parsed.AbsolutePath.TrimStart('/') : "";
            var stream = method == "DESCRIBE" ? path : path.TrimEnd('/').Split('/')[0];
            string status;
            string body = null;
            headers.TryGetValue("Transport", out var transport);
            if (method != "DESCRIBE" && method != "OPTIONS" && method != "SETUP" && method != "PLAY" && method != "TEARDOWN")
                status = "405 Method Not Allowed";
            else if (UserName != null && !RtspAuthorized(headers))
                status = "401 Unauthorized";
            else if (method == "OPTIONS" || method == "TEARDOWN")
                status = "200 OK";
            else if (!_streams.Contains(stream))
                status = "404 Not Found";
            else if (method == "SETUP" && (transport == null || !transport.StartsWith("RTP/AVP/TCP", StringComparison.Ordinal)))
                status = "461 Unsupported Transport";
            else
            {
                status = "200 OK";
                if (method == "DESCRIBE")
                    body = "v=0\r\no=- 0 0 IN IP4 " + Host + "\r\ns=" + path + "\r\nc=IN IP4 " + Host + "\r\nt=0 0\r\nm=video 0 RTP/AVP 26\r\na=rtpmap:26 JPEG/90000\r\na=control:track0\r\n";
            }

            sb.Append("RTSP/1.0 ").Append(status).Append("\r\n");
            sb.Append("CSeq: ").Append(cseq ?? "0").Append("\r\n");
            if (status.StartsWith("401", StringComparison.Ordinal))
                sb.Append("WWW-Authenticate: Basic realm=\"stand-in\"\r\n");
            if (method == "OPTIONS")
                sb.Append("Public: OPTIONS, DESCRIBE, SETUP, PLAY, TEARDOWN\r\n");
            if (status == "200 OK" && method == "SETUP")
                sb.Append("Transport: RTP/AVP/TCP;unicast;interleaved=0-1\r\n");
            if (status == "200 OK" && (method == "SETUP" || method == "PLAY"))
                sb.Append("Session: ").Append(RtspPort.ToString(CultureInfo.InvariantCulture)).Append("\r\n");
            if (body != null)
            {
                sb.Append("Content-Base: ").Append(uri).Append("/\r\n");
                sb.Append("Content-Type: application/sdp\r\n");
                sb.Append("Content-Length: ").Append(Encoding.ASCII.GetByteCount(body).ToString(CultureInfo.InvariantCulture)).Append("\r\n");
            }
            sb.Append("\r\n");
            if (body != null)
                sb.Append(body);
            return sb.ToString();
        }

        private bool RtspAuthorized(Dictionary<string, string> headers)
        {
            if (!headers.TryGetValue("Authorization", out var value) || !value.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return false;
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(value.Substring(6).Trim()));
            return pair == UserName + ":" + (Password ?? "");
        }

        /// <summary>Sends the HTTP camera stand-in's pictures of the stream, 5 a second, as RTP/JPEG
        /// packets interleaved on channel 0 of the RTSP connection, until the client tears it down.</summary>
        private void SendFrames(NetworkStream stream, string path, CancellationToken playing)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            ushort sequence = 0;
            try
            {
                using (var web = new WebClient())
                {
                    if (UserName != null)
                        web.Credentials = new NetworkCredential(UserName, Password ?? "");
                    while (!_stopped && !playing.IsCancellationRequested)
                    {
                        var jpeg = web.DownloadData("http://" + _pictures.Address + "/rtsp/" + path + ".jpg");
                        foreach (var packet in RtpJpegPackets(jpeg, (uint)(clock.ElapsedMilliseconds * 90)))
                        {
                            packet[2] = (byte)(sequence >> 8);
                            packet[3] = (byte)sequence++;
                            var frame = new byte[4 + packet.Length];
                            frame[0] = (byte)'$';
                            frame[2] = (byte)(packet.Length >> 8);
                            frame[3] = (byte)packet.Length;
                            Buffer.BlockCopy(packet, 0, frame, 4, packet.Length);
                            lock (stream)
                                stream.Write(frame, 0, frame.Length);
                        }
                        playing.WaitHandle.WaitOne(200);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is WebException)
            {
            }
        }

        /// <summary>Cuts a baseline JPEG (3 components, Y sampled 2x1 or 2x2, no restart markers) into
        /// RTP/JPEG packets (RFC 2435, payload type 26): each carries the main header and a piece of the
        /// scan data; the first also its quantization tables (Q = 255), the last the marker bit.
        /// The sequence number is left to the caller.</summary>
        private static IEnumerable<byte[]> RtpJpegPackets(byte[] jpeg, uint timestamp)
        {
            var tables = new MemoryStream();
            int type = 0, width = 0, height = 0, scan = 0;
            for (var i = 2; scan == 0; )
            {
                var marker = jpeg[i + 1];
                var length = jpeg[i + 2] << 8 | jpeg[i + 3];
                if (marker == 0xDB)
                    for (var t = i + 4; t < i + 2 + length; t += 65)
                        tables.Write(jpeg, t + 1, 64);
                else if (marker == 0xC0)
                {
                    height = jpeg[i + 5] << 8 | jpeg[i + 6];
                    width = jpeg[i + 7] << 8 | jpeg[i + 8];
                    type = jpeg[i + 11] == 0x22 ? 1 : 0;
                }
                else if (marker == 0xDA)
                    scan = i + 2 + length;
                i += 2 + length;
            }
            var end = jpeg.Length - 2;
            for (var offset = 0; scan + offset < end; )
            {
                var header = new MemoryStream();
                header.Write(new byte[] { 0x80, 26, 0, 0, (byte)(timestamp >> 24), (byte)(timestamp >> 16), (byte)(timestamp >> 8), (byte)timestamp, 0x5E, 0xA1, 0x1E, 0x00 }, 0, 12);
                header.Write(new byte[] { 0, (byte)(offset >> 16), (byte)(offset >> 8), (byte)offset, (byte)type, 255, (byte)(width / 8), (byte)(height / 8) }, 0, 8);
                if (offset == 0)
                {
                    header.Write(new byte[] { 0, 0, (byte)(tables.Length >> 8), (byte)tables.Length }, 0, 4);
                    tables.WriteTo(header);
                }
                var size = Math.Min(1400, end - scan - offset);
                header.Write(jpeg, scan + offset, size);
                offset += size;
                var packet = header.ToArray();
                if (scan + offset == end)
                    packet[1] |= 0x80;
                yield return packet;
            }
        }

        // ---- WS-Discovery ----

        private void ListenUdp()
        {
            while (!_stopped)
            {
                IPEndPoint sender = null;
                byte[] packet;
                try
                {
                    packet = _udp.Receive(ref sender);
                }
                catch (Exception)
                {
                    if (_stopped)
                        return;
                    continue;
                }

                try
                {
                    var answer = AnswerProbe(XDocument.Load(new MemoryStream(packet)));
                    if (answer != null)
                    {
                        var bytes = Encoding.UTF8.GetBytes(answer.ToString(SaveOptions.DisableFormatting));
                        _udp.Send(bytes, bytes.Length, sender);
                    }
                }
                catch (System.Xml.XmlException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        private XDocument AnswerProbe(XDocument probe)
        {
            XNamespace e = Soap, wsa = Wsa, wsd = Wsd;
            var envelope = probe.Root;
            var probeElement = envelope?.Element(e + "Body")?.Element(wsd + "Probe");
            var messageId = (string)envelope?.Element(e + "Header")?.Element(wsa + "MessageID");
            if (probeElement == null || messageId == null)
                return null;
            // Only Types is matched; the Probe's Scopes are not read, whereas WS-Discovery has a
            // target answer only if it also matches the Scopes given.
            var types = ((string)probeElement.Element(wsd + "Types") ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Log("Probe " + string.Join(" ", types));
            // A qualified name is matched on its local part: the prefix is the prober's own.
            if (types.Length > 0 && !types.Any(t => t.Substring(t.IndexOf(':') + 1) == "NetworkVideoTransmitter"))
                return null;

            return new XDocument(new XElement(e + "Envelope",
                new XAttribute(XNamespace.Xmlns + "e", Soap),
                new XAttribute(XNamespace.Xmlns + "w", Wsa),
                new XAttribute(XNamespace.Xmlns + "d", Wsd),
                new XAttribute(XNamespace.Xmlns + "dn", "http://www.onvif.org/ver10/network/wsdl"),
                new XElement(e + "Header",
                    new XElement(wsa + "MessageID", "uuid:" + Guid.NewGuid()),
                    new XElement(wsa + "RelatesTo", messageId),
                    new XElement(wsa + "To", "http://schemas.xmlsoap.org/ws/2004/08/addressing/role/anonymous"),
                    new XElement(wsa + "Action", "http://schemas.xmlsoap.org/ws/2005/04/discovery/ProbeMatches")),
                new XElement(e + "Body",
                    new XElement(wsd + "ProbeMatches",
                        new XElement(wsd + "ProbeMatch",
                            new XElement(wsa + "EndpointReference", new XElement(wsa + "Address", "urn:uuid:stand-in-" + HttpPort.ToString(CultureInfo.InvariantCulture))),
                            new XElement(wsd + "Types", "dn:NetworkVideoTransmitter"),
                            new XElement(wsd + "Scopes",
                                "onvif://www.onvif.org/name/" + Uri.EscapeDataString(Model) + " onvif://www.onvif.org/hardware/" + Uri.EscapeDataString(Model)),
                            new XElement(wsd + "XAddrs", DeviceServiceUri.ToString()),
                            new XElement(wsd + "MetadataVersion", "1"))))));
        }
    }
}

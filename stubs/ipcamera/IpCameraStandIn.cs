// Stand-in for an HTTP IP camera (AXIS, Beward, Samsung, MicroDigital, Evidence, Basler over HTTP),
// which can't be had here. It listens on 127.0.0.1 only, on a free port, and answers as the camera
// sources expect: a request for a picture gets a JPEG frame drawn from the request (its path and
// query, the frame number, the frame size asked by "resolution=WxH"), a request whose path names
// "mjpg"/"mjpeg" gets an endless multipart/x-mixed-replace stream of such frames, and any other
// CGI request (PTZ, zoom, focus, presets) is answered "OK" and kept in Requests, so a test can see
// which commands a source sent. With a user name set it asks for HTTP basic authentication.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.IpCamera
{
    public sealed class IpCameraStandIn : IDisposable
    {
        private const string Boundary = "standinframe";
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<string> _requests = new List<string>();
        private readonly Thread _thread;
        private int _frameNumber;
        private volatile bool _stopped;

        public IpCameraStandIn(string userName = null, string password = null)
        {
            UserName = userName;
            Password = password;
            Port = FreePort();
            _listener.Prefixes.Add(string.Format(CultureInfo.InvariantCulture, "http://127.0.0.1:{0}/", Port));
            if (userName != null)
                _listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "IP camera stand-in" };
            _thread.Start();
        }

        /// <summary>Gets the port the stand-in listens on, at 127.0.0.1.</summary>
        public int Port { get; }

        /// <summary>Gets the camera address to put in a source's settings: "127.0.0.1:port".</summary>
        public string Address => "127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture);

        public string UserName { get; }

        public string Password { get; }

        /// <summary>Gets the path and query of every request received, in order.</summary>
        public IReadOnlyList<string> Requests
        {
            get { lock (_requests) return _requests.ToArray(); }
        }

        /// <summary>Gets the number of frames served.</summary>
        public int FramesServed => Volatile.Read(ref _frameNumber);

        public void Dispose()
        {
            _stopped = true;
            try { _listener.Stop(); } catch (ObjectDisposedException) { }
            _listener.Close();
            _thread.Join(2000);
        }

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Listen()
        {
            while (!_stopped)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception) when (_stopped)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var pathAndQuery = request.Url.PathAndQuery;
            lock (_requests)
                _requests.Add(pathAndQuery);
            try
            {
                if (UserName != null && !Authorized(context))
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"camera\"");
                    response.Close();
                    return;
                }

                var path = request.Url.AbsolutePath.ToLowerInvariant();
                var size = RequestedSize(request.Url.Query);
                if (path.Contains("mjpg") || path.Contains("mjpeg"))
                {
                    ServeStream(response, pathAndQuery, size);
                }
                else if (path.Contains("jpg") || path.Contains("jpeg") || path.Contains("image") || path.Contains("snapshot") || path.Contains("video"))
                {
                    var jpeg = DrawFrame(pathAndQuery, size);
                    response.ContentType = "image/jpeg";
                    response.ContentLength64 = jpeg.Length;
                    response.OutputStream.Write(jpeg, 0, jpeg.Length);
                    response.Close();
                }
                else
                {
                    // A camera's control command (PTZ, zoom, focus, preset...): it is kept and answered.
                    var ok = Encoding.ASCII.GetBytes("OK\r\n");
                    response.ContentType = "text/plain";
                    response.ContentLength64 = ok.Length;
                    response.OutputStream.Write(ok, 0, ok.Length);
                    response.Close();
                }
            }
            catch (Exception) when (_stopped)
            {
            }
            catch (HttpListenerException)
            {
                // The client closed the connection (a source stopped taking the stream).
            }
            catch (IOException)
            {
            }
        }

        private bool Authorized(HttpListenerContext context)
        {
            return context.User?.Identity is HttpListenerBasicIdentity identity
                && identity.Name == UserName && identity.Password == (Password ?? string.Empty);
        }

        private void ServeStream(HttpListenerResponse response, string pathAndQuery, Size size)
        {
            response.ContentType = "multipart/x-mixed-replace; boundary=" + Boundary;
            response.SendChunked = true;
            var output = response.OutputStream;
            while (!_stopped)
            {
                var jpeg = DrawFrame(pathAndQuery, size);
                var header = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture,
                    "--{0}\r\nContent-Type: image/jpeg\r\nContent-Length: {1}\r\n\r\n", Boundary, jpeg.Length));
                output.Write(header, 0, header.Length);
                output.Write(jpeg, 0, jpeg.Length);
                output.Write(new byte[] { 13, 10 }, 0, 2);
                output.Flush();
                Thread.Sleep(40);
            }
            response.Close();
        }

        private static Size RequestedSize(string query)
        {
            foreach (var part in query.TrimStart('?').Split('&'))
            {
                var pair = part.Split('=');
                if (pair.Length == 2 && pair[0].Equals("resolution", StringComparison.OrdinalIgnoreCase))
                {
                    var wh = pair[1].Split('x', 'X');
                    if (wh.Length == 2 && int.TryParse(wh[0], out var w) && int.TryParse(wh[1], out var h) && w > 0 && h > 0 && w <= 4096 && h <= 4096)
                        return new Size(w, h);
                }
            }
            return new Size(320, 240);
        }

        /// <summary>Draws one frame: a grey ramp that moves with the frame number, and the request written on it.</summary>
        private byte[] DrawFrame(string pathAndQuery, Size size)
        {
            var number = Interlocked.Increment(ref _frameNumber);
            using (var bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    for (var x = 0; x < size.Width; x += 8)
                    {
                        var level = (x * 255 / Math.Max(1, size.Width) + number * 4) % 256;
                        using (var brush = new SolidBrush(Color.FromArgb(level, level, level)))
                            g.FillRectangle(brush, x, 0, 8, size.Height);
                    }
                    using (var font = new Font(FontFamily.GenericMonospace, 10))
                    {
                        g.DrawString(pathAndQuery, font, Brushes.Yellow, 4, 4);
                        g.DrawString("frame " + number.ToString(CultureInfo.InvariantCulture), font, Brushes.Yellow, 4, 20);
                    }
                }
                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Jpeg);
                    return ms.ToArray();
                }
            }
        }
    }
}

/*
 * Presents a network-fed video stream as an ordinary video source by wrapping a
 * MultiStreamVideoClient and the inner source it creates for stream 0. Most IVideoSource members
 * forward to that inner source, whose update and preferred-type events are raised again with this
 * object as sender. Start connects the client and then opens and starts the inner source; Stop
 * undoes these steps in reverse. The endpoint is also saved to and loaded from a property bag.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Imaging.Compressors;
using Dalledor.Localization;
using Dalledor.Systems.Config;
using Dalledor.Video.MultiStream;

namespace Dalledor.Video
{
    public class NetClientVideoSource : IVideoSource, IImageProvider, Systems.Config.IConfigurationValue
    {
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("dalledor.video.NetClientVideoSource");
        private readonly MultiStreamVideoClient _client;
        private readonly IVideoSource _videoSource;
        /// <summary>
        /// Defaults to loopback, port 12300; LoadState changes this same object in place instead of
        /// replacing it.
        /// </summary>
        private IPEndPoint _clientEP = new IPEndPoint(IPAddress.Loopback, 12300);
        private static readonly ILog Log;

        static NetClientVideoSource()
        {
            Log = LogManager.GetCurrentClassLog();
            Locales.LoadFromAssembly(typeof(NetClientVideoSource).Assembly);
        }

        private static string GetLocalizedString(string stringId, string fallback = null)
        {
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        public NetClientVideoSource()
        {
            var compressor = new MultiCompressor();
            // This compressor set is what the serializer uses both to build requests and to
            // decompress answers.
            compressor.RegisterAndSetDefault(new JpegCompressor { QualityLevel = 85 });
            compressor.Register(new PngCompressor());
            compressor.Register(new BmpCompressor());

            _client = new MultiStreamVideoClient(compressor);
            // Stream id 0 is the only stream this source receives; the client drops packs for
            // other ids.
            _videoSource = _client.CreateVideoSource(0);
            _videoSource.MatrixUpdated += OnMatrixUpdated;
            _videoSource.PreferredMatrixTypeChanged += OnPreferredMatrixTypeChanged;
        }

        public IVideoSource RealNetVideoSource => _videoSource;

        public int FrameDelay { get; set; }

        public IPEndPoint ClientIPEndPoint
        {
            get { return _clientEP; }
            set
            {
                // This is a reference comparison, so assigning the same IPEndPoint object does
                // nothing, while an equal but separate object still counts as a change.
                if (_clientEP == value)
                {
                    return;
                }

                _clientEP = value;
                // A source that is not Idle is reconnected at once, so the new endpoint takes
                // effect without a separate Start call.
                if (State != VideoSourceState.Idle)
                {
                    _client.Stop();
                    _client.Start(_clientEP);
                }
            }
        }

        public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;
        public event EventHandler PreferredMatrixTypeChanged;

        public event EventHandler Closed;
        public event EventHandler Opened;
        public event EventHandler Started;
        public event EventHandler Stopped;

        private void OnMatrixUpdated(object sender, MatrixUpdatedEventArgs e)
        {
            var handler = MatrixUpdated;
            if (handler != null)
            {
                // Raised again with this object as sender, so subscribers see the wrapper instead
                // of the inner source.
                handler(this, e);
            }
        }

        private void OnPreferredMatrixTypeChanged(object sender, EventArgs e)
        {
            var handler = PreferredMatrixTypeChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void AttachMatrix(IImageMatrix matrix)
        {
            _videoSource.AttachMatrix(matrix);
        }

        public void DetachAllMatrices()
        {
            _videoSource.DetachAllMatrices();
        }

        public void DetachMatrix(IImageMatrix matrix)
        {
            _videoSource.DetachMatrix(matrix);
        }

        public bool MatrixSupported<T>() where T : class, IImageMatrix
        {
            return _videoSource.MatrixSupported<T>();
        }

        public bool MatrixSupported(IImageMatrix matrix)
        {
            return _videoSource.MatrixSupported(matrix);
        }

        public bool MatrixSupported(Type matrixType)
        {
            return _videoSource.MatrixSupported(matrixType);
        }

        public string Name
        {
            get { return GetLocalizedString(nameof(Name)); }
        }

        public void Close()
        {
            // Stops first when not Idle, so Stopped is raised before Closed.
            if (State != VideoSourceState.Idle)
                Stop();

            var handler = Closed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Open()
        {
            // Only raises Opened; the connection and the inner source are opened later, by Start.
            var handler = Opened;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void Start()
        {
            try
            {
                // The client connects before the inner source opens. Any failure is logged and
                // swallowed, and Started is not raised.
                _client.Start(_clientEP);
                _videoSource.Open();
                _videoSource.Start();

                var handler = Started;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                Log.Error(nameof(NetClientVideoSource) + "." + nameof(Start), ex);
            }
        }

        public VideoSourceState State
        {
            // Comes from the inner source, so it reads Idle only after that source is closed.
            get { return _videoSource.State; }
        }

        public void Stop()
        {
            try
            {
                // Failures are logged instead of thrown, so Stop gives its caller no sign of
                // whether it succeeded.
                _videoSource.Stop();
                _videoSource.Close();
                _client.Stop();

                var handler = Stopped;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                Log.Error(nameof(NetClientVideoSource) + "." + nameof(Stop), ex);
            }
        }

        public IEnumerable<Type> SupportedMatrixTypes => _videoSource.SupportedMatrixTypes;

        public Type PreferredMatrixType => _videoSource.PreferredMatrixType;

        public IImageMatrix CreatePreferredMatrix()
        {
            return _videoSource.CreatePreferredMatrix();
        }

        void Systems.Config.IConfigurationValue.LoadState(PropertyBag propertyBag)
        {
            // Missing keys keep the current address and port; the key names must match the ones
            // SaveState writes.
            _clientEP.Address = propertyBag.GetValue("Adress", _clientEP.Address);
            _clientEP.Port = propertyBag.GetValue("Port", _clientEP.Port);
        }

        void Systems.Config.IConfigurationValue.SaveState(PropertyBag propertyBag)
        {
            propertyBag.SetValue("Adress", _clientEP.Address);
            propertyBag.SetValue("Port", _clientEP.Port);
        }
    }
}

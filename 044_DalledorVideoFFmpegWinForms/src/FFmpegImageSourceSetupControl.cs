using System;
using Dalledor.AppServices;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Verify;

namespace Dalledor.Video.FFmpeg.WinForms
{
    /// <summary>
    /// Settings UI for <see cref="FFmpegImageSourceParameters"/>
    /// </summary>
    public partial class FFmpegImageSourceSetupControl : CommonSetupControl
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FFmpegImageSourceSetupControl"/> class.
        /// </summary>
        /// <param name="parametersSource">Parameters to setup.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="parametersSource"/> is null.</exception>
        public FFmpegImageSourceSetupControl(IParametersSource<FFmpegImageSourceParameters> parametersSource)
        {
            // Fails fast on a null source, before anything is stored or any control is built.
            Argument.IsNotNull(parametersSource, nameof(parametersSource));
            ParametersSource = parametersSource;

            InitializeComponent();
            Text = "%Title%";
            // Must run after InitializeComponent so the controls exist and their %Name% texts,
            // including the title set just above, can be replaced from this scope.
            this.Localize(LocalizationScope);
        }
        #endregion

        #region Common
        private static LocalizationScope LocalizationScope { get; }
            = new LocalizationScope("Dalledor.Video.FFmpeg.FFmpegVideoSourceSetupControl");
        #endregion

        #region Data
        private IParametersSource<FFmpegImageSourceParameters> ParametersSource { get; }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets stream address.
        /// </summary>
        public string StreamUrl
        {
            get { return _txtStreamUrl.Text ?? string.Empty; }
            set { _txtStreamUrl.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Gets or sets timeout for stream open operation.
        /// </summary>
        public TimeSpan StreamOpenTimeout
        {
            // The control holds seconds with two decimals, so a value of 10.25 becomes 10.25
            // seconds.
            get { return TimeSpan.FromSeconds((double)_numOpenTimeout.Value); }
            // NumericUpDown throws ArgumentOutOfRangeException outside its Minimum and Maximum. No
            // range is set for this control, so the default 0 to 100 applies. For example, a 120
            // second timeout throws here.
            set { _numOpenTimeout.Value = (decimal)value.TotalSeconds; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether stream should be open using TCP or UDP (for RTSP).
        /// </summary>
        public bool PreferTCPProtocol
        {
            get { return _chkPreferTcp.Checked; }
            set { _chkPreferTcp.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether reader should automatically start the source once it ends.
        /// </summary>
        public bool AutoRepeat
        {
            get { return _chkAutoRepeat.Checked; }
            set { _chkAutoRepeat.Checked = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if reader should use timetstamps from video stream.
        /// </summary>
        public bool PreferStreamTimestamps
        {
            get { return _chkPrefereStreamTimestamps.Checked; }
            set { _chkPrefereStreamTimestamps.Checked = value; }
        }

        /// <summary>
        /// Gets or sets the minimum udp port.
        /// </summary>
        public ushort MinimumUDPPort
        {
            // The cast cannot overflow because the control allows 0 to 65535 with no decimals.
            get { return (ushort)_numMinUDPPort.Value; }
            set { _numMinUDPPort.Value = value; }
        }

        /// <summary>
        /// Gets or sets the maximum udp port.
        /// </summary>
        public ushort MaximumUDPPort
        {
            get { return (ushort)_numMaxUDPPort.Value; }
            set { _numMaxUDPPort.Value = value; }
        }

        /// <summary>
        /// Gets or sets the socket time out.
        /// </summary>
        public TimeSpan SocketTimeout
        {
            get { return TimeSpan.FromSeconds((double)_numTCPTimeout.Value); }
            // Same 0 to 100 second limit as StreamOpenTimeout, since no range is set for this
            // control either.
            set { _numTCPTimeout.Value = (decimal)value.TotalSeconds; }
        }
        #endregion

        #region Settings
        /// <inheritdoc/>
        public override bool SupportsSetDefaults
        {
            get { return true; }
        }
        /// <summary>
        /// Set values to UI from <paramref name="parameters"/>.
        /// </summary>
        /// <param name="parameters">Settings to DisplayParameters.</param>
        private void DisplayParameters(FFmpegImageSourceParameters parameters)
        {
            StreamUrl = parameters.StreamUrl;
            StreamOpenTimeout = parameters.OpenTimeout;
            AutoRepeat = parameters.AutoRepeat;
            PreferStreamTimestamps = parameters.PreferStreamTimestamps;
            DisplayParameters(parameters.RTSP);
        }

        private static bool HasFlag(RTSPTransport flags, RTSPTransport flag)
        {
            // True only when every bit of flag is present in flags.
            return (flags & flag) == flag;
        }

        private void DisplayParameters(RTSPParameters parameters)
        {
            // Any is shown as all three transports allowed, matching how CaptureRTSPParameters
            // maps all three checked back to Any.
            if (parameters.Transport == RTSPTransport.Any)
            {
                _chkTCP.Checked = true;
                _chkUDP.Checked = true;
                _chkUDPMulticast.Checked = true;
            }
            else
            {
                _chkTCP.Checked = HasFlag(parameters.Transport, RTSPTransport.TCP);
                _chkUDP.Checked = HasFlag(parameters.Transport, RTSPTransport.UDP);
                _chkUDPMulticast.Checked = HasFlag(parameters.Transport, RTSPTransport.UDPMulticast);
            }

            MinimumUDPPort = parameters.MinimumUDPPort;
            MaximumUDPPort = parameters.MaximumUDPPort;
            SocketTimeout = parameters.SocketTimeout;
            PreferTCPProtocol = parameters.PreferTCPProtocol;
        }

        private FFmpegImageSourceParameters CaptureParameters()
        {
            var streamUrl = StreamUrl;
            var openTimeout = StreamOpenTimeout;
            var autoRepeat = AutoRepeat;
            var preferStreamTimestamps = PreferStreamTimestamps;
            // Five seconds expressed in microseconds: 5.0 * 1000000 = 5000000.
            var readTimeout = (long)(5.0 * 1000000);
            var socketTimeout = default(TimeSpan);
            var rtspOptions = CaptureRTSPParameters();

            return new FFmpegImageSourceParameters(streamUrl, openTimeout, autoRepeat, preferStreamTimestamps,
                readTimeout, socketTimeout, rtspOptions);
        }

        private RTSPParameters CaptureRTSPParameters()
        {
            var transport = RTSPTransport.Any;
            // When all three boxes are checked, the value stays Any instead of listing each
            // flag. This keeps the round trip with DisplayParameters stable.
            if (!_chkTCP.Checked || !_chkUDP.Checked || !_chkUDPMulticast.Checked)
            {
                if (_chkTCP.Checked)
                    transport |= RTSPTransport.TCP;

                if (_chkUDP.Checked)
                    transport |= RTSPTransport.UDP;

                if (_chkUDPMulticast.Checked)
                    transport |= RTSPTransport.UDPMulticast;
            }

            return new RTSPParameters(transport, PreferTCPProtocol, MinimumUDPPort, MaximumUDPPort, SocketTimeout,
                RTSPParameters.Defaults.UserAgent);
        }

        /// <inheritdoc />
        protected override void InternalSetDefaults()
        {
            // Controls are filled first, so the base step runs against the default values already
            // on screen.
            DisplayParameters(ParametersSource.Defaults);
            base.InternalSetDefaults();
        }

        /// <inheritdoc/>
        protected override void InternalUpdateControl()
        {
            // The saved parameters are shown before the base update runs.
            DisplayParameters(ParametersSource.Parameters);
            base.InternalUpdateControl();
        }

        /// <inheritdoc/>
        protected override bool InternalApply()
        {
            // The values are read from the controls and stored before the base apply result is
            // returned.
            ParametersSource.Parameters = CaptureParameters();
            return base.InternalApply();
        }
        #endregion

        #region Events
        private void OnSettingChanged(object sender, EventArgs args)
        {
            Modify();
        }
        #endregion

        private void _txtStreamUrl_TextChanged(object sender, EventArgs e)
        {
            _grpRTSP.Enabled = _txtStreamUrl.Text.StartsWith("rtsp://", StringComparison.OrdinalIgnoreCase);
            Modify();
        }

        private void _numMinUDPPort_ValueChanged(object sender, EventArgs e)
        {
            // Keeps Minimum <= Maximum. Raising the maximum fires its own ValueChanged, where the
            // check no longer holds, so the two handlers do not loop. Modify then runs once per
            // handler.
            if(_numMaxUDPPort.Value < _numMinUDPPort.Value)
                _numMaxUDPPort.Value = _numMinUDPPort.Value;
            Modify();
        }

        private void _numMaxUDPPort_ValueChanged(object sender, EventArgs e)
        {
            // Mirror of the minimum handler: lowering the minimum keeps the range ordered, and the
            // re-entrant call stops because the values are now equal.
            if (_numMaxUDPPort.Value < _numMinUDPPort.Value)
                _numMinUDPPort.Value = _numMaxUDPPort.Value;
            Modify();
        }
    }
}

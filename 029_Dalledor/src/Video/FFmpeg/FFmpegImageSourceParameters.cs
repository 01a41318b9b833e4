using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.Video.FFmpeg;

/// <summary>
/// Represents a set of <see cref="FFmpegImageSource"/> instance parameters.
/// </summary>
public sealed record FFmpegImageSourceParameters
{
    /// <summary>
    /// Gets an instance of <see cref="IParametersSerializer{T}"/>
    /// that supports serialization and deserialization of <see cref="FFmpegImageSourceParameters"/> objects to and from <see cref="IObjectStorage"/> objects.
    /// </summary>
    public static IParametersSerializer<FFmpegImageSourceParameters> Serializer { get; } = new SerializerImpl();

    /// <summary>
    /// Gets parameter instance with default values.
    /// </summary>
    public static FFmpegImageSourceParameters Defaults { get; } = new
        (
            string.Empty,
            TimeSpan.FromSeconds(10),
            false,
            false,
            5000000L,
            TimeSpan.Zero,
            RTSPParameters.Defaults);

    /// <summary>
    /// Indicates whether the specified <see cref="FFmpegImageSourceParameters"/> instance is valid for use.
    /// </summary>
    /// <param name="parameters">
    /// Parameters instance, which should be validated. Can be <see langword="null"/>.
    /// </param>
    /// <returns>
    /// <see langword="true"/> if the parameters instance can be successfully used with a video source;
    /// otherwise, <see langword="false"/>.
    /// </returns>
    public static bool AreValid(FFmpegImageSourceParameters? parameters)
    {
        // Only StreamUrl is required. An empty or whitespace URL makes parameters invalid, which
        // is why Defaults start out NotConfigured.
        return parameters is not null && !string.IsNullOrWhiteSpace(parameters.StreamUrl);
    }

    private readonly string streamUrl;
    private readonly TimeSpan openTimeout;
    private readonly bool preferStreamTimestamps;
    private readonly bool autoRepeat;
    /// <summary>
    /// The initializer is overwritten by the constructor, which is the only way to create an
    /// instance. The effective default comes from the constructor parameter.
    /// </summary>
    private readonly long containerProbeSize = 5000000L;
    private readonly TimeSpan maxAnalyzeDuration;
    private readonly RTSPParameters rtsp;

    /// <summary>
    /// Initializes a new instance of the <see cref="FFmpegImageSourceParameters"/> class.
    /// </summary>
    /// <param name="streamUrl">
    /// Absolute URI of a stream to open.
    /// </param>
    /// <param name="openTimeout">
    /// Time limit for IO opening operation.
    /// </param>
    /// <param name="autoRepeat">
    /// Indicates whether reading from the stream automatically starts over from
    /// the beginning after the last stream frame is read.
    /// </param>
    /// <param name="preferStreamTimestamps">
    /// Indicates whether the player should prefer timestamps of original video stream over generated ones,
    /// if the original timestamps are present.
    /// </param>
    /// <param name="containerProbeSize">
    /// Limit on the amount of data read as part of the container probe.
    /// </param>
    /// <param name="maxAnalyzeDuration">
    /// Maximum duration to analyze media stream.
    /// </param>
    /// <param name="rtsp">
    /// RTSP options.
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="streamUrl"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="openTimeout"/> is negative.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="containerProbeSize"/> is negative.
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    /// <paramref name="maxAnalyzeDuration"/> is negative.
    /// </exception>
    public FFmpegImageSourceParameters(
        string streamUrl,
        TimeSpan openTimeout,
        bool autoRepeat,
        bool preferStreamTimestamps,
        long containerProbeSize = 5000000L,
        TimeSpan maxAnalyzeDuration = default,
        RTSPParameters? rtsp = null)
    {
        // Null is rejected, but an empty StreamUrl is allowed. Validity is a separate check in
        // AreValid.
        Verify.Argument.IsNotNull(streamUrl);
        // A zero timeout and a zero analyze duration are accepted. Zero MaxAnalyzeDuration is the
        // default.
        Verify.Argument.IsNotNegative(openTimeout.Ticks, nameof(openTimeout));
        Verify.Argument.IsNotNegative(containerProbeSize);
        Verify.Argument.IsNotNegative(maxAnalyzeDuration.Ticks, nameof(maxAnalyzeDuration));

        this.streamUrl = streamUrl;
        this.openTimeout = openTimeout;
        this.preferStreamTimestamps = preferStreamTimestamps;
        this.autoRepeat = autoRepeat;
        this.containerProbeSize = containerProbeSize;
        this.maxAnalyzeDuration = maxAnalyzeDuration;
        // Null falls back to RTSPParameters.Defaults, so the RTSP property is never null.
        this.rtsp = rtsp ?? RTSPParameters.Defaults;
    }

    /// <summary>
    /// Gets absolute path or URI of a stream to open. The field is required.
    /// </summary>
    public string StreamUrl => streamUrl;

    /// <summary>
    /// Gets the limit of time allowed to open a stream before a timeout error occurs.
    /// </summary>
    public TimeSpan OpenTimeout => openTimeout;

    /// <summary>
    /// Gets a value that indicates whether the player should prefer timestamps
    /// of original video stream over generated ones, if the original timestamps are present.
    /// </summary>
    public bool PreferStreamTimestamps => preferStreamTimestamps;

    /// <summary>
    /// Gets a value indicating whether the reading from the stream automatically starts over from
    /// the beginning after the last stream frame is read.
    /// </summary>
    /// <remarks>
    /// Note, that this field will take effect only for instances of <see cref="IInteractiveImageSource"/>,
    /// which implement <see cref="IPositioned"/> interface, some of those instances ignore
    /// other members of <see cref="FFmpegImageSourceParameters"/> type for good.
    /// </remarks>
    public bool AutoRepeat => autoRepeat;

    /// <summary>
    /// Gets the amount of data read as part of the container probe.
    /// </summary>
    public long ContainerProbeSize => containerProbeSize;

    /// <summary>
    /// Gets the maximum duration to analyze media stream.
    /// </summary>
    public TimeSpan MaxAnalyzeDuration => maxAnalyzeDuration;

    /// <summary>
    /// Gets RTSP options. RTSP related options are ignored when <see cref="StreamUrl"/> specifies other protocol.
    /// </summary>
    public RTSPParameters RTSP => rtsp;

    /// <summary>
    /// Missing stored values fall back to Defaults. Out-of-range stored values (for example, a
    /// negative timeout) make the constructor throw on Load.
    /// </summary>
    private sealed class SerializerImpl : IParametersSerializer<FFmpegImageSourceParameters>
    {
        /// <summary>
        /// Used when there is no "RTSP" child storage. Only PreferTCPProtocol is read, from the
        /// parent level, and everything else takes the defaults.
        /// </summary>
        private static RTSPParameters LoadDefaultRTSPParameters(IObjectStorageReader reader)
        {
            bool preferTCPProtocol = reader.TryReadParameter<bool>("PreferTCPProtocol", RTSPParameters.Defaults.PreferTCPProtocol);

            return new RTSPParameters(
                RTSPParameters.Defaults.Transport,
                preferTCPProtocol,
                RTSPParameters.Defaults.MinimumUDPPort,
                RTSPParameters.Defaults.MaximumUDPPort,
                RTSPParameters.Defaults.SocketTimeout,
                RTSPParameters.Defaults.UserAgent);
        }

        public FFmpegImageSourceParameters Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader);

            // When the "RTSP" child exists, it takes precedence, and a parent-level
            // PreferTCPProtocol is ignored.
            IObjectStorageReader? rtspReader = reader.TryGetChildStorage("RTSP");
            RTSPParameters? rtspParameters = rtspReader is not null
                ? RTSPParameters.Serializer.Load(rtspReader)
                : LoadDefaultRTSPParameters(reader);

            // A stored null URL becomes an empty string, so the constructor's null check never
            // throws on load.
            string streamUrl = reader.TryReadParameter<string>("StreamUrl", "Value", Defaults.StreamUrl) ?? "";
            TimeSpan openTimeout = reader.TryReadParameter<TimeSpan>("OpenTimeout", Defaults.OpenTimeout);
            bool autoRepeat = reader.TryReadParameter<bool>("AutoRepeat", Defaults.AutoRepeat);
            bool preferStreamTimestamps = reader.TryReadParameter<bool>("PreferStreamTimestamps", Defaults.PreferStreamTimestamps);
            long containerProbeSize = reader.TryReadParameter<long>("ContainerProbeSize", Defaults.ContainerProbeSize);
            TimeSpan maxAnalyzeDuration = reader.TryReadParameter<TimeSpan>("MaxAnalyzeDuration", Defaults.MaxAnalyzeDuration);

            return new FFmpegImageSourceParameters(
                streamUrl,
                openTimeout,
                autoRepeat,
                preferStreamTimestamps,
                containerProbeSize,
                maxAnalyzeDuration,
                rtspParameters ?? RTSPParameters.Defaults);
        }

        public void Save(FFmpegImageSourceParameters parameters, IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(parameters);
            Verify.Argument.IsNotNull(writer);

            // Saving always writes the "RTSP" child, so reloading saved data never takes the
            // parent-level fallback.
            writer.WriteParameter<string>("StreamUrl", "Value", parameters.StreamUrl);
            writer.WriteParameter<TimeSpan>("OpenTimeout", parameters.OpenTimeout);
            writer.WriteParameter<bool>("AutoRepeat", parameters.AutoRepeat);
            writer.WriteParameter<bool>("PreferStreamTimestamps", parameters.PreferStreamTimestamps);
            writer.WriteParameter<long>("ContainerProbeSize", parameters.ContainerProbeSize);
            writer.WriteParameter<TimeSpan>("MaxAnalyzeDuration", parameters.MaxAnalyzeDuration);

            // BeginChildObject must be paired with EndChildObject on the same writer, after the
            // RTSP values are written.
            IObjectStorageWriter rtspWriter = writer.BeginChildObject("RTSP");
            RTSPParameters.Serializer.Save(parameters.RTSP, rtspWriter);
            writer.EndChildObject(rtspWriter);
        }
    }
}

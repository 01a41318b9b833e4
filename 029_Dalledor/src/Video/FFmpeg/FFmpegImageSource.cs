/*
 * Exposes an FFmpeg-backed stream as an image source whose state moves through NotConfigured,
 * Closed, Opening, Running and Closing. The stream is addressed by a URL held in an immutable
 * parameters record. The constructor wires a renderer factory, a metadata provider and a Player
 * together and publishes them through a services container that outside code queries. Starting,
 * stopping and changing parameters all drive the same Player. Opening builds FFmpeg input options
 * from the parameters and then creates and publishes a stream recorder over the first video
 * stream. Closing withdraws and disposes that recorder before the player closes.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using Dalledor.AppServices;
using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.FFmpeg;
using Dalledor.Localization;
using Dalledor.Reflection;
using Dalledor.Video.Services;
using InputContext = Dalledor.FFmpeg.InputContext;

namespace Dalledor.Video.FFmpeg;

/// <summary>
/// Implements <see cref="IImageSource"/> based on FFmpeg library.
/// </summary>
/// <remarks>
/// Implements following services in addition to basic image source services:
/// <list type="bullet">
/// <item>
/// Services.<see cref="IIPCameraConfiguration"/>;
/// </item>
/// <item>
/// <see cref="IParametersSource{T}"/> of <see cref="FFmpegImageSourceParameters"/>;
/// </item>
/// </list>
/// </remarks>
public class FFmpegImageSource : IImageSource, IParametersSource<FFmpegImageSourceParameters>
{
    private const string RTSPPrefix = "rtsp://";

    static FFmpegImageSource()
    {
        // Built once and shared by every instance and by the factory through SharedDescription.
        // The listed types tell callers which services they may request, and the name matches the
        // configuration name registered in the constructor.
        ImageSourceDescriptionBuilder builder = new(typeof(FFmpegImageSource))
        {
            Name = "FFmpegVideoSource",
            DisplayName = new LocalizedString(LocalizationScope + "FFmpegDecoders"),
            SupportedServices = Array.AsReadOnly(new Type[]
            {
                typeof(IParametersSource<FFmpegImageSourceParameters>),
                typeof(ISerializableConfiguration),
                typeof(IIPCameraConfiguration),
                typeof(IImageSourceImages),
                typeof(IImageSourceServices),
                typeof(IStreamRecorder),
                typeof(IDecoderPicker),
                typeof(IClockSyncFactory),
                typeof(IPlaybackComponentsConfiguration),
                typeof(IVideoFrameMetadataProvider),
                typeof(IImageDataFormatPicker),
                typeof(Player)
            })
        };
        SharedDescription = builder.Build();
    }

    private readonly VideoRendererFactory _factory;
    private readonly ImageSourceServices _services;
    private readonly Player _player;
    private readonly VideoFrameMetadataProvider _metadataProvider;

    private ImageSourceState _state;
    private FFmpegImageSourceParameters? _parameters;
    /// <summary>
    /// Non-null only between an open that found a video stream and the next close; while set, it is
    /// also the published IStreamRecorder.
    /// </summary>
    private FFmpegImageSourceStreamRecorder? _recorder;
    /// <summary>
    /// Kept so Dispose can dispose it; set to null once disposed.
    /// </summary>
    private IDisposable? _extensionsToken;

    private static LocalizationScope LocalizationScope { get; } = new("Dalledor.Video.FFmpeg");

    internal static ImageSourceDescription SharedDescription { get; }

    public event EventHandler? StateChanged;

    public event EventHandler? ParametersChanged;

    private void OnStateChanged(EventArgs e) => StateChanged?.Invoke(this, e);

    private void OnParametersChanged(EventArgs e) => ParametersChanged?.Invoke(this, e);

    /// <summary>
    /// Initializes a new instance of the <see cref="FFmpegImageSource"/> class.
    /// </summary>
    /// <param name="imageDataAllocatorReference">
    /// Optional source of reference to an image data allocator,
    /// which will be used as a source of allocators for new frames.
    /// Allocators are returned by <see cref="IReadOnlyReference{T}.GetTarget"/> method,
    /// which is called before each image data creation request.
    /// </param>
    /// <param name="decoderCodecContextFactory">
    /// Factory used to create decoders for all stream declared in the source.
    /// </param>
    /// <param name="extensions">
    /// Extensions.
    /// </param>
    public FFmpegImageSource(
        IReadOnlyReference<IImageDataAllocator>? imageDataAllocatorReference = null,
        IDecoderCodecContextFactory? decoderCodecContextFactory = null,
        params IImageSourceExtension<FFmpegImageSource>[] extensions)
    {
        try
        {
            _parameters = FFmpegImageSourceParameters.Defaults;
            // Defaults has an empty StreamUrl, which AreValid rejects, so a new instance starts in
            // NotConfigured until a usable URL is assigned through Parameters.
            _state = FFmpegImageSourceParameters.AreValid(_parameters)
                ? ImageSourceState.Closed
                : ImageSourceState.NotConfigured;

            _services = new ImageSourceServices();
            // The metadata provider is created and stored inline because the renderer factory
            // takes it in the same call. Both need the services container, so the container must
            // be created first.
            _factory = new VideoRendererFactory(imageDataAllocatorReference, _metadataProvider = new VideoFrameMetadataProvider(this, _services), _services);

            FFmpegImageSourcePlaybackComponentsFactory playbackComponentsFactory = new(_services, _factory, decoderCodecContextFactory);
            _player = new Player(playbackComponentsFactory);

            // Registers this instance as a serializable configuration named "FFmpegVideoSource",
            // loaded and saved with the parameters serializer.
            _services.HasSerializableConfiguration(new ConfigurationName("FFmpegVideoSource"), this, FFmpegImageSourceParameters.Serializer);
            _services.PublishService<IIPCameraConfiguration>(new FFmpegImageSourceIPCameraConfiguration(this));
            _services.PublishService<IImageSourceServices>(_services);
            _services.PublishService<IImageSourceImages>(_factory.Subscriptions);
            _services.PublishService(_player);
            _services.PublishService<IPlaybackComponentsConfiguration>(playbackComponentsFactory);

            // Extensions are enabled last, after every service above is published.
            _extensionsToken = _services.EnableExtensions(this, extensions);
        }
        catch
        {
            // Disposes whatever was built before the failure, then rethrows the original
            // exception; the null-conditional calls skip parts never assigned.
            _factory?.Dispose();
            _player?.Dispose();
            _metadataProvider?.Dispose();

            if (_extensionsToken is not null)
                _extensionsToken.Dispose();

            throw;
        }
    }

    #region IImageSource and related interfaces implementation

    /// <inheritdoc/>
    public ImageSourceDescription Description => SharedDescription;

    /// <inheritdoc/>
    public ImageSourceState State
    {
        get => _state;
        private set
        {
            // Exchange returns the previous value, so StateChanged fires only on a real change;
            // setting the same state twice raises nothing.
            if (Interlocked.Exchange(ref _state, value) != value)
                OnStateChanged(EventArgs.Empty);
        }
    }

    /// <inheritdoc/>
    public Dalledor.Imaging.FFmpeg.VideoFrameToImageDataFlags VideoFrameConversionFlags
    {
        get => _factory.VideoFrameConversionFlags;
        set => _factory.VideoFrameConversionFlags = value;
    }

    #endregion

    #region IParametersSource<FFmpegImageSourceParameters> interface implementation

    /// <inheritdoc/>
    public FFmpegImageSourceParameters Parameters
    {
        get => _parameters!;
        set
        {
            Verify.Argument.IsNotNull(value);

            // Records compare by value, so assigning an instance equal to the current one stores
            // it but skips the state handling and ParametersChanged. After disposal, a different
            // value is still stored and the event still fires, but no player work is done.
            var oldParameters = Interlocked.Exchange(ref _parameters, value);
            if (oldParameters != value)
            {
                if (!IsDisposed)
                {
                    if (FFmpegImageSourceParameters.AreValid(value))
                    {
                        // if stream is opened we should restart it before further usage with new parameters
                        if (_player.IsStreamOpened)
                        {
                            // When NeedsRestart is false, the open stream keeps running on the old
                            // options. AutoRepeat is then applied directly.
                            if (NeedsRestart(oldParameters!, value))
                                RestartAfterParametersChanged(value);
                            else
                                ApplyNonCriticalParameters(value);
                        }
                        else
                        {
                            // With no open stream, only AutoRepeat is pushed to the player; the
                            // other values are read on the next Start.
                            ApplyNonCriticalParameters(value);
                            State = ImageSourceState.Closed;
                        }
                    }
                    else
                    {
                        // Invalid parameters close any open stream and leave the source
                        // NotConfigured, so Start throws until valid parameters arrive.
                        if (_player.IsStreamOpened)
                            _player.Close();

                        State = ImageSourceState.NotConfigured;
                    }
                }

                // A restart runs asynchronously, so it may still be in progress when this event is
                // raised.
                OnParametersChanged(EventArgs.Empty);
            }
        }
    }

    FFmpegImageSourceParameters IParametersProvider<FFmpegImageSourceParameters>.Defaults => FFmpegImageSourceParameters.Defaults;

    #endregion

    /// <summary>
    /// A change of StreamUrl always forces a reopen. Any other difference triggers one only when
    /// the stream is RTSP and its RTSP options differ.
    /// </summary>
    private static bool NeedsRestart(FFmpegImageSourceParameters oldParameters, FFmpegImageSourceParameters newParameters)
    {
        if (oldParameters.StreamUrl != newParameters.StreamUrl)
            return true;

        // RTSP options check
        return
            !RTSPParameters.EqualityComparer.Equals(oldParameters.RTSP, newParameters.RTSP) &&
            newParameters.StreamUrl.StartsWith(RTSPPrefix, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// AutoRepeat is the only parameter pushed to a player without reopening; the rest shape how
    /// the stream is opened.
    /// </summary>
    private void ApplyNonCriticalParameters(FFmpegImageSourceParameters parameters)
    {
        _player.AutoRepeat = parameters.AutoRepeat;
    }

    private void DisposeRecorder()
    {
        if (_recorder is not null)
        {
            // Unpublished before disposal so service consumers no longer find a recorder that is
            // being torn down.
            _services.PublishService<IStreamRecorder>(null);
            _recorder.Dispose();
            _recorder = null;
        }
    }

    private void CreateRecorder(PlaybackComponents? components)
    {
        if (components is not null)
        {
            IInputMediaStream? videoCaptureStream = null;

            // Takes the first video component that has a stream and passes over video components
            // whose Stream is null. If none qualifies, or components is null, no recorder is
            // created and IStreamRecorder stays unpublished.
            for (int i = 0; i < components.Count; i++)
            {
                IPlaybackComponent component = components[i];
                if (component.MediaType == MediaType.Video)
                {
                    videoCaptureStream = component.Stream;
                    if (videoCaptureStream is not null)
                        break;
                }
            }

            if (videoCaptureStream is not null)
            {
                FFmpegImageSourceStreamRecorder streamRecorder = new(videoCaptureStream);
                _recorder = streamRecorder;
                _services.PublishService<IStreamRecorder>(streamRecorder);
            }
        }
    }

    /// <summary>
    /// Runs fire-and-forget from the Parameters setter, which cannot await it. The order is
    /// Closing, recorder removal, close, Opening, open with the new options, new recorder, Running.
    /// Any failure is swallowed and leaves the state Closed, and no exception reaches the caller.
    /// </summary>
    private async void RestartAfterParametersChanged(FFmpegImageSourceParameters parameters)
    {
        try
        {
            State = ImageSourceState.Closing;

            DisposeRecorder();
            await _player.CloseAsync().ConfigureAwait(false);

            State = ImageSourceState.Opening;
            ApplyNonCriticalParameters(parameters);
            PlaybackComponents components = await _player.OpenAsync(new UrlInputContextFactory(parameters.StreamUrl, ExtractInputContextOptions(parameters))).ConfigureAwait(false);

            CreateRecorder(components);

            State = ImageSourceState.Running;
        }
        catch
        {
            State = ImageSourceState.Closed;
        }
    }

    private static InputContextOptions? ExtractInputContextOptions(FFmpegImageSourceParameters parameters)
    {
        InputContextOptions result = new()
        {
            OpenTimeout = parameters.OpenTimeout,
            ContainerProbeSize = parameters.ContainerProbeSize,
            MaxAnalyzeDuration = parameters.MaxAnalyzeDuration
        };

        if (parameters.StreamUrl.StartsWith(RTSPPrefix, StringComparison.OrdinalIgnoreCase))
            ApplyRTSPParameters(result, parameters.RTSP);

        return result;
    }

    private static void AppendFlag(
        StringBuilder sb,
        RTSPTransport flags,
        RTSPTransport flag,
        string value)
    {
        // A flag counts only when all of its bits are set in flags.
        if ((flags & flag) != flag)
            return;

        // Names are joined with '+', so UDP|TCP gives "udp+tcp".
        if (sb.Length > 0)
            sb.Append('+');

        sb.Append(value);
    }

    private static void ApplyRTSPTransportFlags(Dictionary<string, string> options, RTSPTransport flags)
    {
        // Any writes no rtsp_transport option at all.
        if (flags is RTSPTransport.Any)
            return;

        StringBuilder sb = new();

        // Names are appended in this fixed order whatever order the flags were combined in.
        AppendFlag(sb, flags, RTSPTransport.UDP, "udp");
        AppendFlag(sb, flags, RTSPTransport.TCP, "tcp");
        AppendFlag(sb, flags, RTSPTransport.UDPMulticast, "udp_multicast");
        AppendFlag(sb, flags, RTSPTransport.HTTP, "http");
        AppendFlag(sb, flags, RTSPTransport.HTTPS, "https");

        // A combination that matches none of the five named flags writes nothing.
        if (sb.Length > 0)
            options["rtsp_transport"] = sb.ToString();
    }

    private static void ApplyRTSPParameters(InputContextOptions options, RTSPParameters parameters)
    {
        // A null RTSPParameters adds no options and leaves SupportsPause unchanged. Port values
        // equal to 5000 and 65000 are left out of the dictionary, and any other values are written
        // as invariant-culture strings.
        if (parameters is null)
            return;

        // rtsp_transport
        ApplyRTSPTransportFlags(options.OpenOptions, parameters.Transport);

        // rtsp_flags
        if (parameters.PreferTCPProtocol)
        {
            // prefer_tcp - try TCP for RTP/RTSP
            options.OpenOptions["rtsp_flags"] = "prefer_tcp";
        }

        // min_port
        if (parameters.MinimumUDPPort != 5000)
            options.OpenOptions["min_port"] = parameters.MinimumUDPPort.ToString(CultureInfo.InvariantCulture);

        // max_port
        if (parameters.MaximumUDPPort != 65000)
            options.OpenOptions["max_port"] = parameters.MaximumUDPPort.ToString(CultureInfo.InvariantCulture);

        // timeout
        long socketTimeout = parameters.SocketTimeout.Ticks / 10L;
        // Converts .NET ticks (100 ns) to microseconds: 5 s is 50,000,000 ticks, written as
        // "5000000". Values under one microsecond write no timeout.
        if (socketTimeout > 0)
            options.OpenOptions["timeout"] = socketTimeout.ToString(CultureInfo.InvariantCulture);

        // user_agent
        string? userAgent = parameters.UserAgent;
        // Only a non-empty agent string is sent.
        if (!string.IsNullOrEmpty(userAgent))
            options.OpenOptions["user_agent"] = parameters.UserAgent!;

        // Always disable
        options.SupportsPause = false;
    }

    /// <inheritdoc/>
    public async Task ChangeStateAsync(ImageSourceTargetState targetState)
    {
        // Throws as soon as Dispose has begun, because Dispose sets IsDisposed first.
        Verify.State.IsNotDisposed(this, IsDisposed);

        switch (targetState)
        {
            // stop
            case ImageSourceTargetState.Stop:
                // Stop with no open stream does nothing and leaves the state as it is. Otherwise
                // the recorder is removed before the player closes.
                if (_player.IsStreamOpened)
                {
                    State = ImageSourceState.Closing;

                    DisposeRecorder();
                    await _player.CloseAsync().ConfigureAwait(false);

                    State = ImageSourceState.Closed;
                }
                break;

            // start
            case ImageSourceTargetState.Start:
                // Start while a stream is already open returns without reopening it.
                if (!_player.IsStreamOpened)
                {
                    FFmpegImageSourceParameters parameters = Parameters;

                    // Checked before any state change, so an unconfigured source throws without
                    // raising StateChanged.
                    if (!FFmpegImageSourceParameters.AreValid(parameters))
                        throw new InvalidOperationException("Image source is not configured properly.");

                    State = ImageSourceState.Opening;

                    try
                    {
                        ApplyNonCriticalParameters(parameters);
                        PlaybackComponents components = await _player.OpenAsync(new UrlInputContextFactory(parameters.StreamUrl, ExtractInputContextOptions(parameters))).ConfigureAwait(false);
                        CreateRecorder(components);
                    }
                    catch
                    {
                        // Unlike the parameter-driven restart, a failed open here rethrows to the
                        // caller after returning the state to Closed.
                        State = ImageSourceState.Closed;
                        throw;
                    }

                    State = ImageSourceState.Running;
                }
                break;

            default:
                // Only Stop and Start are accepted.
                throw new ArgumentException($"Invalid requested target state: {targetState}", nameof(targetState));
        }
    }

    /// <inheritdoc />
    public IImageSourceImages Images => _factory.Subscriptions;

    /// <inheritdoc />
    public IImageSourceServices Services => _services;

    /// <inheritdoc/>
    public bool IsDisposed { get; private set; }

    /// <inheritdoc/>
    public async void Dispose()
    {
        // IsDisposed is set before the first await, so a second call made while the first is still
        // closing the player returns at once.
        if (IsDisposed)
            return;

        IsDisposed = true;

        // The player is closed before the recorder, the player itself and the other parts are
        // disposed.
        await _player.CloseAsync().ConfigureAwait(false);

        DisposeRecorder();
        _player.Dispose();
        _factory.Dispose();
        _metadataProvider.Dispose();

        if (_extensionsToken is not null)
        {
            _extensionsToken.Dispose();
            _extensionsToken = null;
        }

        // Set last, after every part has been released.
        State = ImageSourceState.Closed;
    }
}

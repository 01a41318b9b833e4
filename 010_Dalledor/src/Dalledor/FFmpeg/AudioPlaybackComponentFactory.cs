using System.Collections.Generic;

namespace Dalledor.FFmpeg;

/// <summary>
/// Creates an audio component for the first suitable audio stream, or none if no decoder can open
/// it.
/// </summary>
public class AudioPlaybackComponentFactory : PlaybackComponentFactory
{
    public AudioPlaybackComponentFactory(IDecoderCodecContextFactory decoderFactory, IFactory<IAudioRenderer> audioRendererFactory, IPacketInfoProvider? packetInfoProvider = null)
    {
        Verify.Argument.IsNotNull(decoderFactory);
        Verify.Argument.IsNotNull(audioRendererFactory);

        DecoderFactory       = decoderFactory;
        AudioRendererFactory = audioRendererFactory;
        PacketInfoProvider   = packetInfoProvider;
    }

    protected IDecoderCodecContextFactory DecoderFactory { get; }
    protected IFactory<IAudioRenderer> AudioRendererFactory { get; }
    protected IPacketInfoProvider? PacketInfoProvider { get; }

    /// <summary>
    ///     When overridden in a derived class returns an input stream which is required to create an audio playback component
    ///     or <see langword="null"/> if requested stream is not found.
    /// </summary>
    /// <param name="inputContexts">
    ///     A list of FFmpeg input contexts.
    /// </param>
    /// <remarks>
    ///     This method is called by the <see cref="TryCreate"/> method.
    /// </remarks>
    protected virtual InputMediaStream? PickStream(IReadOnlyList<InputContext> inputContexts)
        => PickStreamDefault(inputContexts,
                             mediaType: MediaType.Audio);

    /// <summary>
    ///     When overridden in a derived class returns an <see cref="AudioPlaybackOptions"/> instance which is used
    ///     to create an audio playback component.
    /// </summary>
    /// <param name="stream">
    ///     An input audio stream that <see cref="CreatePlaybackComponent"/> is going to use
    ///     to create an audio playback component.
    /// </param>
    /// <remarks>
    ///     This method is called by the <see cref="CreatePlaybackComponent"/> method.
    /// </remarks>
    protected virtual AudioPlaybackOptions GetPlaybackOptionsFor(InputMediaStream stream)
    {
        Verify.Argument.IsNotNull(stream);
        Verify.Argument.IsTrue(stream.CodecParameters.MediaType == MediaType.Audio,
                               paramName: nameof(stream),
                               message:   "Audio stream is required");

        return AudioPlaybackOptions.Default;
    }

    /// <summary>
    ///     When overridden in a derived class creates an audio playback component for the specified audio stream.
    /// </summary>
    /// <param name="stream">
    ///     An input audio stream that should be played.
    /// </param>
    /// <param name="playbackContext">
    ///     A playback context.
    /// </param>
    /// <remarks>
    ///     This method is called by the <see cref="TryCreate"/> method.
    /// </remarks>
    protected virtual IPlaybackComponent CreatePlaybackComponent(InputMediaStream stream, IPlaybackContext playbackContext)
    {
        Verify.Argument.IsNotNull(stream);
        Verify.Argument.IsTrue(stream.CodecParameters.MediaType == MediaType.Audio,
                               paramName: nameof(stream),
                               message:   "Audio stream is required");
        Verify.Argument.IsNotNull(playbackContext);

        return new AudioPlaybackComponent(playbackContext: playbackContext,
                                          decoderFactory:  DecoderFactory,
                                          audioRendererFactory: AudioRendererFactory,
                                          packetInfoProvider: PacketInfoProvider,
                                          GetPlaybackOptionsFor(stream))
        {
            Stream = stream
        };
    }

    public override IPlaybackComponent? TryCreate(IReadOnlyList<InputContext> inputContexts, IPlaybackContext playbackContext)
    {
        Verify.Argument.IsNotNull(inputContexts);
        Verify.Argument.IsNotNull(playbackContext);

        var stream = PickStream(inputContexts);
        // Returns null, not an exception, when there is no audio stream or no decoder is available
        // for it, so playback can go on without sound.
        return (stream != null) && DecoderFactory.CanOpenDecoderFor(stream)
               ? CreatePlaybackComponent(stream, playbackContext)
               : null;
    }
}

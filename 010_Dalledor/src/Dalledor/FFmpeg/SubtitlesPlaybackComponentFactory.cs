using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Geeft toegang tot de functionaliteit voor het op een eenvoudige manier instantiëren van een
    /// <see cref="SubtitlesPlaybackComponent"/>.
    /// </summary>
    /// <seealso cref="PlaybackComponentFactory"/>
    public class SubtitlesPlaybackComponentFactory : PlaybackComponentFactory
    {
        /// <summary>
        /// Initialiseert een nieuwe <see cref="SubtitlesPlaybackComponentFactory"/> instantie.
        /// </summary>
        /// <param name="decoderFactory">De begeleidende decoder fabriek.</param>
        /// <param name="subtitleRendererFactory">De begeleidende ondertitelrenderer fabriek.</param>
        public SubtitlesPlaybackComponentFactory(
            IDecoderCodecContextFactory decoderFactory,
            IFactory<ISubtitleRenderer> subtitleRendererFactory)
        {
            Verify.Argument.IsNotNull(decoderFactory, nameof(decoderFactory));
            Verify.Argument.IsNotNull(subtitleRendererFactory, nameof(subtitleRendererFactory));

            DecoderFactory = decoderFactory;
            SubtitleRendererFactory = subtitleRendererFactory;
        }

        /// <summary>
        /// Verkrijgt de begeleidende decoder fabriek.
        /// </summary>
        protected IDecoderCodecContextFactory DecoderFactory { get; }

        /// <summary>
        /// Verkrijgt de begeleidende ondertitelrenderer fabriek.
        /// </summary>
        protected IFactory<ISubtitleRenderer> SubtitleRendererFactory { get; }

        /// <summary>
        /// Verkrijgt de opgegeven toepassingsopties.
        /// </summary>
        /// <param name="stream">De stream.</param>
        /// <returns>Een <see cref="SubtitlePlaybackOptions"/> object.</returns>
        protected virtual SubtitlePlaybackOptions GetPlaybackOptionsFor(InputMediaStream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            // Rejects non-subtitle streams even though the base version returns the same defaults
            // for any stream; overrides can rely on the type.
            Verify.Argument.IsTrue(
                stream.CodecParameters.MediaType == MediaType.Subtitle, nameof(stream),
                "Subtitle stream is required");

            // Default is one shared instance: a capacity of 20 and normal priority for both
            // threads.
            return SubtitlePlaybackOptions.Default;
        }

        /// <summary>
        /// Kiest de gespecificeerde invoercontext's voor het ondertitelmediatype.
        /// </summary>
        /// <param name="inputContexts">De invoercontext's.</param>
        /// <returns>Een <see cref="InputMediaStream"/> object.</returns>
        protected virtual InputMediaStream PickStream(IReadOnlyList<InputContext> inputContexts)
        {
            return PickStreamDefault(inputContexts, MediaType.Subtitle);
        }

        /// <summary>
        /// Maakt een nieuwe <see cref="SubtitlesPlaybackComponent"/> instantie.
        /// </summary>
        /// <param name="stream">De stream.</param>
        /// <param name="playbackContext">De huidige context van de weergave.</param>
        /// <returns>Een <see cref="IPlaybackComponent"/> object.</returns>
        protected virtual IPlaybackComponent CreatePlaybackComponent(
            InputMediaStream stream, IPlaybackContext playbackContext)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(
                stream.CodecParameters.MediaType == MediaType.Subtitle, nameof(stream),
                "Subtitle stream is required");
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));

            // The stream is set after construction with an object initializer, not passed to the
            // constructor.
            return new SubtitlesPlaybackComponent(
                playbackContext,
                DecoderFactory,
                SubtitleRendererFactory,
                GetPlaybackOptionsFor(stream))
                       {
                           Stream = stream,
                       };
        }

        /// <inheritdoc />
        public override IPlaybackComponent TryCreate(
            IReadOnlyList<InputContext> inputContexts, IPlaybackContext playbackContext)
        {
            Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));

            var stream = PickStream(inputContexts);
            // Returns null instead of throwing when there is no subtitle stream or no decoder can
            // open it, so playback goes on without subtitles.
            if (stream == null || !DecoderFactory.CanOpenDecoderFor(stream))
            {
                return null;
            }

            // Overrides of PickStream or CreatePlaybackComponent change which stream is used and
            // how the component is built.
            return CreatePlaybackComponent(stream, playbackContext);
        }
    }
}

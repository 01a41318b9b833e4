/*
 * Fluent builder for a playback components factory. With* methods replace a single setting and
 * Add* methods append renderer or component factories. Each call validates against null and
 * returns the builder. Build turns each renderer factory into a typed component factory in this
 * order: video, audio, subtitles, then custom components. It creates a default decoder factory on
 * demand and shares it among them. Settings that were never set are passed on as null.
 */
using System.Collections.Generic;
using FFmpeg;


namespace Dalledor.FFmpeg
{
    public class PlaybackComponentsFactoryBuilder
    {
        /// <summary>
        /// Stays null until a WithDecoders call, or until Build needs one and creates a default
        /// that persists for later Build calls.
        /// </summary>
        private IDecoderCodecContextFactory _decoderCodecContextFactory;
        private IClockSyncFactory _clockSyncFactory;
        /// <summary>
        /// Renderer lists are created lazily on first add, so a null list means none were added.
        /// </summary>
        private List<IFactory<IVideoRenderer>> _videoRendererFactories;
        private List<IFactory<IAudioRenderer>> _audioRendererFactories;
        private List<IFactory<ISubtitleRenderer>> _subtitleRendererFactories;
        /// <summary>
        /// Custom component factories supplied through AddComponent. They are placed after the
        /// renderer-based factories.
        /// </summary>
        private List<IPlaybackComponentFactory> _factories;
        /// <summary>
        /// May stay null. It is passed as-is to the video and audio component factories and not
        /// used for subtitles.
        /// </summary>
        private IPacketInfoProvider _packetInfoProvider;


        /// <summary>
        /// Replaces any decoder factory set earlier, including one built from a picker.
        /// </summary>
        public PlaybackComponentsFactoryBuilder WithDecoders(IDecoderCodecContextFactory decoderCodecContextFactory)
        {
            Verify.Argument.IsNotNull(decoderCodecContextFactory, nameof(decoderCodecContextFactory));

            _decoderCodecContextFactory = decoderCodecContextFactory;

            return this;
        }

        /// <summary>
        /// Wraps the picker in a DecoderCodecContextFactory, overwriting any previous decoder
        /// setting.
        /// </summary>
        public PlaybackComponentsFactoryBuilder WithDecoders(IDecoderPicker decoderPicker)
        {
            Verify.Argument.IsNotNull(decoderPicker, nameof(decoderPicker));

            _decoderCodecContextFactory = new DecoderCodecContextFactory(decoderPicker);

            return this;
        }

        /// <summary>
        /// When never called, Build passes null for the clock sync factory.
        /// </summary>
        public PlaybackComponentsFactoryBuilder WithSync(IClockSyncFactory clockSyncFactory)
        {
            Verify.Argument.IsNotNull(clockSyncFactory, nameof(clockSyncFactory));

            _clockSyncFactory = clockSyncFactory;

            return this;
        }

        public PlaybackComponentsFactoryBuilder WithPacketInfo(IPacketInfoProvider packetInfoProvider)
        {
            Verify.Argument.IsNotNull(packetInfoProvider, nameof(packetInfoProvider));

            _packetInfoProvider = packetInfoProvider;

            return this;
        }


        /// <summary>
        /// Each added video renderer factory later becomes its own VideoPlaybackComponentFactory.
        /// Duplicates are kept.
        /// </summary>
        public PlaybackComponentsFactoryBuilder AddVideo(IFactory<IVideoRenderer> videoRendererFactory)
        {
            Verify.Argument.IsNotNull(videoRendererFactory, nameof(videoRendererFactory));

            if (_videoRendererFactories == null)
            {
                _videoRendererFactories = new List<IFactory<IVideoRenderer>>();
            }

            _videoRendererFactories.Add(videoRendererFactory);

            return this;
        }

        public PlaybackComponentsFactoryBuilder AddAudio(IFactory<IAudioRenderer> audioRendererFactory)
        {
            Verify.Argument.IsNotNull(audioRendererFactory, nameof(audioRendererFactory));

            if (_audioRendererFactories == null)
            {
                _audioRendererFactories = new List<IFactory<IAudioRenderer>>();
            }

            _audioRendererFactories.Add(audioRendererFactory);

            return this;
        }

        public PlaybackComponentsFactoryBuilder AddSubtitles(IFactory<ISubtitleRenderer> subtitleRendererFactory)
        {
            Verify.Argument.IsNotNull(subtitleRendererFactory, nameof(subtitleRendererFactory));

            if (_subtitleRendererFactories == null)
            {
                _subtitleRendererFactories = new List<IFactory<ISubtitleRenderer>>();
            }

            _subtitleRendererFactories.Add(subtitleRendererFactory);

            return this;
        }

        /// <summary>
        /// Added factories are used as given, with no decoder or packet info wiring.
        /// </summary>
        public PlaybackComponentsFactoryBuilder AddComponent(IPlaybackComponentFactory playbackComponentFactory)
        {
            Verify.Argument.IsNotNull(playbackComponentFactory, nameof(playbackComponentFactory));

            if (_factories == null)
            {
                _factories = new List<IPlaybackComponentFactory>();
            }

            _factories.Add(playbackComponentFactory);

            return this;
        }


        /// <summary>
        /// Can be called repeatedly. Each call builds a fresh array from the current lists. With
        /// nothing added, the resulting factory gets an empty array.
        /// </summary>
        public IPlaybackComponentsFactory Build()
        {
            List<IPlaybackComponentFactory> factories = new List<IPlaybackComponentFactory>();

            // The ?. makes a null list count as empty, so the block runs only when at least one
            // factory was added.
            if (_videoRendererFactories?.Count > 0)
            {
                if (_decoderCodecContextFactory == null)
                {
                    // Creating the default here means the decoder factory only exists when some
                    // renderer needs decoding. All renderer types then share the same instance.
                    _decoderCodecContextFactory = new DecoderCodecContextFactory();
                }

                foreach (IFactory<IVideoRenderer> v in _videoRendererFactories)
                {
                    factories.Add(new VideoPlaybackComponentFactory(_decoderCodecContextFactory, v, _packetInfoProvider));
                }
            }

            if (_audioRendererFactories?.Count > 0)
            {
                if (_decoderCodecContextFactory == null)
                {
                    _decoderCodecContextFactory = new DecoderCodecContextFactory();
                }

                foreach (IFactory<IAudioRenderer> v in _audioRendererFactories)
                {
                    factories.Add(new AudioPlaybackComponentFactory(_decoderCodecContextFactory, v, _packetInfoProvider));
                }
            }

            if (_subtitleRendererFactories?.Count > 0)
            {
                if (_decoderCodecContextFactory == null)
                {
                    _decoderCodecContextFactory = new DecoderCodecContextFactory();
                }

                foreach (IFactory<ISubtitleRenderer> v in _subtitleRendererFactories)
                {
                    // Subtitle component factories take no packet info provider.
                    factories.Add(new SubtitlesPlaybackComponentFactory(_decoderCodecContextFactory, v));
                }
            }

            if (_factories?.Count > 0)
            {
                foreach (IPlaybackComponentFactory f in _factories)
                {
                    factories.Add(f);
                }
            }
            
            // Because the list is built video first, then audio, subtitles and custom, this fixes
            // the order in which the factories are tried.
            return new PlaybackComponentsFactory(factories.ToArray(), _clockSyncFactory);
        }
    }
}

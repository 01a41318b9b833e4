namespace Dalledor.FFmpeg.Data {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides the factory to create <see cref="DataPlaybackComponent{T}" /> playback component.
    /// </summary>
    /// <typeparam name="T">Type of output data.</typeparam>
    public class DataPlaybackComponentFactory<T>: PlaybackComponentFactory {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPlaybackComponentFactory{T}" /> class.
        /// </summary>
        /// <param name="dataRendererFactory">Factory for creating data render.</param>
        /// <param name="packetInfoProvider">The packet info provider.</param>
        public DataPlaybackComponentFactory(IDataParserFactory<T> parserFactory, IFactory<IDataRenderer<T>> dataRendererFactory,
                                            IPacketInfoProvider packetInfoProvider = null) {
            Verify.Argument.IsNotNull(parserFactory, nameof(parserFactory));
            Verify.Argument.IsNotNull(dataRendererFactory, nameof(dataRendererFactory));
            DataParserFactory = parserFactory;
            DataRendererFactory = dataRendererFactory;
            PacketInfoProvider = packetInfoProvider;
        }

        /// <summary>
        /// Gets the factory used to create data parser.
        /// </summary>
        protected IDataParserFactory<T> DataParserFactory { get; }

        /// <summary>
        /// Gets the factory used to create data render.
        /// </summary>
        protected IFactory<IDataRenderer<T>> DataRendererFactory { get; }

        protected IPacketInfoProvider PacketInfoProvider { get; }


        /// <summary>
        /// Searches for the appropriate input media stream using a specific search criterion.
        /// </summary>
        /// <param name="inputContexts">The list of input contexts to search from.</param>
        /// <returns>
        /// The input media stream that matches the specific search criteria or <b>null</b> if stream is not found.
        /// </returns>
        protected virtual InputMediaStream PickStream(IReadOnlyList<InputContext> inputContexts) {
            // By default this takes the stream chosen by PickStreamDefault for MediaType.Data.
            return PickStreamDefault(inputContexts, MediaType.Data);
        }

        /// <summary>
        /// Returns the options for the subsequent playback of the specified input media stream.
        /// </summary>
        /// <param name="stream">The source input media stream.</param>
        /// <returns>
        /// The <see cref="DataPlaybackOptions"/> for the subsequent playback.
        /// </returns>
        protected virtual DataPlaybackOptions GetPlaybackOptionsFor(InputMediaStream stream) {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CodecParameters.MediaType == MediaType.Data, nameof(stream), "Data stream is required");
            return DataPlaybackOptions.Default;
        }


        /// <summary>
        /// Creates a new playback component to play the specific input media stream.
        /// </summary>
        /// <param name="stream">The source input media stream that could be played and the stream is allowed to supply custom playback context.</param>
        /// <param name="playbackContext">The shared playback context.</param>
        /// <returns>
        /// New playback component to play the specific input media stream.
        /// </returns>
        protected virtual IPlaybackComponent CreateComponent(InputMediaStream stream, IPlaybackContext playbackContext) {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CodecParameters.MediaType == MediaType.Data, nameof(stream), "Data stream is required");
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));
            // Playback options are taken per stream, so subclasses can override
            // GetPlaybackOptionsFor.
            return new DataPlaybackComponent<T>(playbackContext, DataParserFactory, DataRendererFactory, PacketInfoProvider, GetPlaybackOptionsFor(stream)) {
                Stream = stream
            };
        }


        // PlaybackComponentFactory

        /// <summary>
        /// Tries to create the playback component to play the input media stream.
        /// </summary>
        /// <param name="inputContexts">The list of shared input contexts to play.</param>
        /// <param name="playbackContext">The shared playback context.</param>
        /// <returns>
        /// The playback component that could play the input media stream or <b>null</b> if component cannot be created.
        /// </returns>
        public override IPlaybackComponent TryCreate(IReadOnlyList<InputContext> inputContexts, IPlaybackContext playbackContext) {
            Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));
            var stream = PickStream(inputContexts);
            // A component is created only when a stream is found and the parser factory accepts
            // it; otherwise null is returned.
            if (stream != null && DataParserFactory.CanParse(stream)) {
                return CreateComponent(stream, playbackContext);
            }
            return default;
        }
    }
}

/*
 * Creates a VideoPlaybackComponent for a video stream picked from the input contexts. It returns
 * null when no stream is picked or the decoder factory cannot open one for it. PickStream,
 * GetPlaybackOptionsFor and CreateComponent are virtual, so a subclass can change the stream
 * choice, the options or the component built.
 */
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    public class VideoPlaybackComponentFactory : PlaybackComponentFactory
    {
        public VideoPlaybackComponentFactory(IDecoderCodecContextFactory decoderFactory, IFactory<IVideoRenderer> videoRendererFactory, IPacketInfoProvider packetInfoProvider = null)
        {
            Verify.Argument.IsNotNull(decoderFactory, nameof(decoderFactory));
            Verify.Argument.IsNotNull(videoRendererFactory, nameof(videoRendererFactory));

            this.DecoderFactory = decoderFactory;
            this.VideoRendererFactory = videoRendererFactory;
            // May be null; the component then uses PacketInfoProvider.Default.
            this.PacketInfoProvider = packetInfoProvider;
        }

        protected IDecoderCodecContextFactory DecoderFactory
        {
            get;
        }

        protected IFactory<IVideoRenderer> VideoRendererFactory
        {
            get;
        }

        protected IPacketInfoProvider PacketInfoProvider
        {
            get;
        }

        /// <summary>
        /// A null result makes TryCreate return null.
        /// </summary>
        protected virtual InputMediaStream PickStream(IReadOnlyList<InputContext> inputContexts)
        {
            return PickStreamDefault(inputContexts, MediaType.Video);
        }

        protected virtual VideoPlaybackOptions GetPlaybackOptionsFor(InputMediaStream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CodecParameters.MediaType == MediaType.Video, nameof(stream), "Video stream is required");

            // Every video stream gets the same default options unless a subclass overrides this.
            return VideoPlaybackOptions.Default;
        }

        protected virtual IPlaybackComponent CreateComponent(InputMediaStream stream, IPlaybackContext playbackContext)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsTrue(stream.CodecParameters.MediaType == MediaType.Video, nameof(stream), "Video stream is required");
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));

            var options = this.GetPlaybackOptionsFor(stream);

            // Stream is assigned through the initializer, after the constructor has created the
            // component's queues and threads.
            var component = new VideoPlaybackComponent(playbackContext, this.DecoderFactory, this.VideoRendererFactory, this.PacketInfoProvider, options)
            {
                Stream = stream
            };
            return component;
        }

        public override IPlaybackComponent TryCreate(IReadOnlyList<InputContext> inputContexts, IPlaybackContext playbackContext)
        {
            Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));

            // The type pattern fails for null, so a missing stream never reaches the decoder
            // check.
            if (this.PickStream(inputContexts) is InputMediaStream stream && this.DecoderFactory.CanOpenDecoderFor(stream))
            {
                return this.CreateComponent(stream, playbackContext);
            }
            return null;
        }
    }
}

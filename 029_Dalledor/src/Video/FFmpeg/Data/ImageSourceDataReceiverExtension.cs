/*
 * Extends image sources with a data stream fed by their playback pipeline. The parser, packet-info
 * and metadata providers are fixed when the extension is constructed and shared by every stream it
 * creates.
 */
using Dalledor.FFmpeg;
using Dalledor.FFmpeg.Data;
using Dalledor.Framework;

namespace Dalledor.Video.FFmpeg.Data
{
    public partial class ImageSourceDataReceiverExtension<TImageSource, T> : ImageSourceExtension<TImageSource, IDataStream<T>>
        where TImageSource : class, IImageSource
    {
        public ImageSourceDataReceiverExtension(
            IDataParserFactory<T> dataParserFactory,
            IPacketInfoProvider packetInfoProvider = null,
            IDataStreamMetadataProvider<T> metadataProvider = null)
        {
            Verify.Argument.IsNotNull(dataParserFactory, nameof(dataParserFactory));

            DataParserFactory = dataParserFactory;
            // Optional providers fall back to defaults, so only the parser factory must be
            // supplied.
            PacketInfoProvider = packetInfoProvider ?? DataPacketInfoProvider.Default;
            MetadataProvider = metadataProvider ?? DataStreamMetadataProvider<T>.Default;
        }

        protected IDataParserFactory<T> DataParserFactory { get; }

        protected IPacketInfoProvider PacketInfoProvider { get; }

        protected IDataStreamMetadataProvider<T> MetadataProvider { get; }

        /// <summary>
        /// Each call registers a new component factory with that image source; disposing the
        /// returned stream unregisters it.
        /// </summary>
        protected override IDataStream<T> CreateService(TImageSource imageSource) =>
            new DataStreamImpl(
                imageSource,
                DataParserFactory,
                PacketInfoProvider,
                MetadataProvider);
    }
}

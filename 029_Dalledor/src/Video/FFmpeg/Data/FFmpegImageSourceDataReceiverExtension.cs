/*
 * Binds the generic data-receiver extension to FFmpeg image sources. It passes the parser factory
 * and the optional packet info and metadata providers straight to the base constructor.
 */
using Dalledor.FFmpeg.Data;
using Dalledor.FFmpeg;

namespace Dalledor.Video.FFmpeg.Data;

public class FFmpegImageSourceDataReceiverExtension<T> : ImageSourceDataReceiverExtension<FFmpegImageSource, T>
{
  public FFmpegImageSourceDataReceiverExtension(
      IDataParserFactory<T> dataParserFactory,
      IPacketInfoProvider? packetInfoProvider = null,
      IDataStreamMetadataProvider<T>? metadataProvider = null) :
      base(dataParserFactory, packetInfoProvider, metadataProvider)
  {
  }
}

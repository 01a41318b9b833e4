/*
 * Copies timing values carried by a packet into the frame metadata of a data stream of type T. It
 * picks a source timestamp, adds an optional stream time offset, and stamps the local wall-clock
 * time at the moment of the call.
 */
using Dalledor.Framework;
using Dalledor.FFmpeg;

namespace Dalledor.Video.FFmpeg.Data;

public class DataStreamMetadataProvider<T> : IDataStreamMetadataProvider<T>
{
  public static IDataStreamMetadataProvider<T> Default { get; } = new DataStreamMetadataProvider<T>();

  public virtual void FillMetadata(IMetadataReceiver metadataReceiver, IPacketInfo packetInfo, T data)
  {
    Verify.Argument.IsNotNull(metadataReceiver);
    Verify.Argument.IsNotNull(packetInfo);

    // Producer reference time is preferred over the received timestamp. If neither key is present,
    // no source timestamp is set.
    if (packetInfo.TryGetValue(PacketInfoKeys.ProducerReferenceTime, out DateTimeOffset producerReferenceTime))
    {
      metadataReceiver.SetValue(FrameMetadataKey.SourceTimestamp, producerReferenceTime);
    }
    else if (packetInfo.TryGetValue(PacketInfoKeys.ReceivedTimestamp, out DateTimeOffset receivedTimestamp))
    {
      metadataReceiver.SetValue(FrameMetadataKey.SourceTimestamp, receivedTimestamp);
    }

    if (packetInfo.TryGetValue(PacketInfoKeys.PresentationTimestamp,
        out TimeSpan presentationTimestamp))
    {
      metadataReceiver.SetValue(FrameMetadataKey.TimeOffset, presentationTimestamp);
    }

    metadataReceiver.SetValue(FrameMetadataKey.Timestamp, DateTimeOffset.Now);
  }
}

/*
 * Acts as the renderer end of the data pipeline: each presented packet and its value go straight
 * to the owning data stream's Publish.
 */
using Dalledor.FFmpeg;
using Dalledor.FFmpeg.Data;

namespace Dalledor.Video.FFmpeg.Data
{
    partial class ImageSourceDataReceiverExtension<TImageSource, T>
    {
        private sealed class DataRendererImpl : IDataRenderer<T>
        {
            public DataRendererImpl(DataStreamImpl dataStream)
            {
                DataStream = dataStream;
            }

            private DataStreamImpl DataStream { get; }

            /// <summary>
            /// Nothing is held here between packets, so there is nothing to clear.
            /// </summary>
            public void Clear()
            {
            }

            public void Present(IPacketInfo packetInfo, T data) =>
                DataStream.Publish(packetInfo, data);
        }
    }
}

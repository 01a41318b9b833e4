/*
 * Supplies renderers to the playback component factory, binding each one it creates to the same
 * data stream, so all of them feed one subscriber list.
 */
using Dalledor.FFmpeg;

namespace Dalledor.Video.FFmpeg.Data
{
    partial class ImageSourceDataReceiverExtension<TImageSource, T>
    {
        private sealed class DataRendererFactoryImpl : IFactory<DataRendererImpl>
        {
            public DataRendererFactoryImpl(DataStreamImpl stream)
            {
                DataStream = stream;
            }

            private DataStreamImpl DataStream { get; }

            public DataRendererImpl Create() => new DataRendererImpl(DataStream);
        }
    }
}

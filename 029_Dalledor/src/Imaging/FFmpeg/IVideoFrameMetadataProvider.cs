using Dalledor.FFmpeg;
using Dalledor.Framework;

namespace Dalledor.Imaging.FFmpeg
{
    /// <summary>
    /// Поставщик метаданных для кадров видеопотока.
    /// </summary>
    public interface IVideoFrameMetadataProvider
    {
        /// <summary>
        /// Заполняет метаданные из информации о пакете и кадре.
        /// </summary>
        /// <param name="metadataReceiver">Приемник метаданных.</param>
        /// <param name="packetInfo">Информация о пакете.</param>
        /// <param name="videoFrame">Кадр видеопотока.</param>
        void FillMetadata(IMetadataReceiver metadataReceiver, IPacketInfo packetInfo, VideoFrame videoFrame);
    }
}

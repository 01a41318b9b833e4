using Dalledor.FFmpeg;
using Dalledor.Framework;

namespace Dalledor.Video.FFmpeg.Data
{
    /// <summary>
    /// Поставщик метаданных для данных видеопотока.
    /// </summary>
    /// <typeparam name="T">Тип данных потока.</typeparam>
    public interface IDataStreamMetadataProvider<T>
    {
        /// <summary>
        /// Заполняет метаданные.
        /// </summary>
        /// <param name="metadataReceiver">Приемник метаданных.</param>
        /// <param name="packetInfo">Информация о пакете.</param>
        /// <param name="data">Данные потока.</param>
        void FillMetadata(IMetadataReceiver metadataReceiver, IPacketInfo packetInfo, T data);
    }
}

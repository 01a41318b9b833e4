using Dalledor;
using Dalledor.Localization;
using Recar2.Models;

namespace Recar2.Core
{
    /// <summary>
    /// ImageProcess and VideoProcess are counted separately by GetVideoChannelsCount through this
    /// enum.
    /// </summary>
    public enum ChannelIntend
    {
        ImageProcess,
        VideoProcess,
        /// <summary>
        /// Только камера просмотра - ни обработки, ни трансляции видео потока
        /// </summary>
        VideoView,
        /// <summary>
        /// Видео камера контроля стоянки
        /// </summary>
        ParkingMonitoring,
        /// <summary>
        /// Канал только для настройки: у него есть лишь настройки видеоисточника
        /// </summary>
        Config
    }
}

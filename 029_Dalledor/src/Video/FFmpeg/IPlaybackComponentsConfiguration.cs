using Dalledor.FFmpeg;

namespace Dalledor.Video.FFmpeg
{
    /// <summary>
    /// Конфигурация компонентов воспроизведения.
    /// </summary>
    public interface IPlaybackComponentsConfiguration
    {
        /// <summary>
        /// Добавляет фабрику для создания компонентов воспроизведения.
        /// </summary>
        /// <param name="factory">Фабрика компонентов воспроизведения.</param>
        void Add(IPlaybackComponentFactory factory);

        /// <summary>
        /// Удаляет фабрику для создания компонентов воспроизведения.
        /// </summary>
        /// <param name="factory">Фабрика компонентов воспроизведения.</param>
        void Remove(IPlaybackComponentFactory factory);
    }
}

using System.Collections.Generic;
using System.Drawing;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Setup;

namespace Recar2.Algorithms.Classic
{
    /// <summary>
    /// Zones found by LocatePlates on a frame are passed to Recognize with that same frame.
    /// Recognize may return unread or empty entries, so callers must filter them. IsDisposed tells
    /// whether the algorithm has been stopped.
    /// </summary>
    public interface IRecognitionAlgorithm
    {
        /// <summary>
        /// Поиск в кадре зон возможного размещения номерных знаков
        /// </summary>
        /// <param name="matrix">Обрабатываемый кадр</param>
        /// <returns>Набор границ обнаруженных областей</returns>
        IReadOnlyCollection<Rectangle> LocatePlates(Matrix matrix);
        
        /// <summary>
        /// Разпознавание номерных знаков
        /// </summary>
        /// <param name="matrix">Обрабатываемый кадр</param>
        /// <param name="localizationZones">Набор зон обнаружения номерных знаков, выявленных ранее методом <see cref="LocatePlates"/></param>
        /// <returns>Набор результатов распознавания. Может содержать как непрочитанные, так и вообще пустые объекты распознавания</returns>
        IReadOnlyCollection<SRVariant> Recognize(Matrix matrix, IReadOnlyCollection<Rectangle> localizationZones);

        /// <summary>
        /// Создает набор параметров для настройки алгоритма в контексте переданного режима работы системы
        /// </summary>
        /// <param name="mode">Контекст</param>
        IReadOnlyList<ISetupControl> CreateSetupControls(VideoChannelMode mode);

        /// <summary>
        /// Флаг указывающий был ли остановлен алгоритм или нет
        /// </summary>
        bool IsDisposed { get; }
    }
}

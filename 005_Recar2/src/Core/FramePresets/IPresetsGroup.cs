using System.Collections.Generic;

namespace Recar2.Core.FramePresets
{
    /// <summary>
    /// Группа пресетов
    /// </summary>
    public interface IPresetsGroup
    {
        /// <summary>
        /// Индекс группы пресетов
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Пресеты, входящие в данный группу
        /// </summary>
        IReadOnlyList<Preset> Presets { get; }
    }
}

using System.Collections.Generic;

namespace Recar2.Core.FramePresets
{
    /// <summary>
    /// Интерфейс контроллера групп пресетов
    /// </summary>
    internal interface IPresetController
    {
        /// <summary>
        /// Все пресеты
        /// </summary>
        IReadOnlyList<Preset> AllPresets { get; }

        /// <summary>
        /// Параметры пресетов
        /// </summary>
        IReadOnlyList<PresetParameters> PresetsParameters { get; }

        /// <summary>
        /// Группы пресетов
        /// </summary>
        IReadOnlyList<IPresetsGroup> PresetsGroups { get; }

        /// <summary>
        /// Активная группа пресетов
        /// </summary>
        IPresetsGroup ActivePresetsGroup { get; }

        /// <summary>
        /// Сменить активную группу пресетов
        /// </summary>
        /// <param name="delta">На сколько изменить активную группу (+1, -1)</param>
        void ShiftActivePresetsGroup(int delta);

        /// <summary>
        /// Установить конкретную группу пресетов
        /// </summary>
        /// <param name="index">Индекс группы пресетов</param>
        void SetActivePresetsGroup(int index);

        /// <summary>
        /// Установить группу пресетов по умолчанию
        /// </summary>
        void SetDefaultActivePresetsGroup();

        /// <summary>
        /// Обновить параметры пресетов
        /// </summary>
        /// <param name="presets">Параметры пресетов</param>
        /// <param name="numberOfActivePresets">Количество активных пресетов</param>
        void UpdateParameters(IReadOnlyList<PresetParameters> presets = null, byte? numberOfActivePresets = null);
    }
}

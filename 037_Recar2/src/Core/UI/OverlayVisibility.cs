namespace Recar2.Core.UI
{
    /// <summary>
    /// Режим отображения информационного фильтра
    /// </summary>
    public enum OverlayVisibility : int
    {
        /// <summary>
        /// Не отображается
        /// </summary>
        Never,

        /// <summary>
        /// Отображается при наведении курсора на видео
        /// </summary>
        OnHover,

        /// <summary>
        /// Отображается всегда
        /// </summary>
        Always
    }
}

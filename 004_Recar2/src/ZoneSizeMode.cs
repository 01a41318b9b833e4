namespace Recar2
{
    /// <summary>
    /// Определяет режим трактовки размера зоны интереса распознавания в 
    /// конфигурации процесса распознавания.
    /// </summary>
    public enum ZoneSizeMode
    {
        /// <summary>
        /// Размер задается относительно размера кадра.
        /// </summary>
        Relative,

        /// <summary>
        /// Размер задается в пикселях.
        /// </summary>
        Pixel
    }
}

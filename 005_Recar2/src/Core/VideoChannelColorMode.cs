namespace Recar2.Core
{
    /// <summary>
    /// Auto follows the colour of the source; ForceHalftone always outputs grey.
    /// </summary>
    public enum VideoChannelColorMode
    {
        /// <summary>
        /// Авто-определение цветности по исходнику
        /// </summary>
        Auto = 0,

        /// <summary>
        /// Принудительный вывод изображения в полутонах
        /// </summary>
        ForceHalftone = 1,
    }
}

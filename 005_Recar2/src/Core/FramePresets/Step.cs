namespace Recar2.Core.FramePresets
{
    /// <summary>
    /// Шаг пресета
    /// </summary>
    public enum Step : int
    {
        /// <summary>
        /// Каждый кадр
        /// </summary>
        Each = 0,
        /// <summary>
        /// Каждый второй кадр
        /// </summary>
        EverySecond = 1,
        /// <summary>
        /// Каждый третий кадр
        /// </summary>
        EveryThird = 2
    }
}

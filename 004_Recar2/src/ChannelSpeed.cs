namespace Recar2
{
    /// <summary>
    /// Определяет возможную скорость автомобиля на видеоканале.
    /// </summary>
    public enum ChannelSpeed
    {
        /// <summary>
        /// Медленная скорость (20 км/ч).
        /// </summary>
        Slow,

        /// <summary>
        /// Быстрая скорость (250км/ч).
        /// </summary>
        Fast
    }
}

namespace Recar2
{
    /// <summary>
    /// Определяет направление движения объекта.
    /// </summary>
    public enum MovementDirection : byte
    {
        /// <summary>
        /// Направление движения не определено.
        /// </summary>
        Undefined,

        /// <summary>
        /// Снизу вверх.
        /// </summary>
        BottomUp,

        /// <summary>
        /// Сверху вниз.
        /// </summary>
        TopDown
    }
}

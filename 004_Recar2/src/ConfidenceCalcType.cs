namespace Recar2
{
    /// <summary>
    /// Определяет способ вычисления вероятности суммарного результата на основании полученных вероятностей для
    /// отдельных символов.
    /// </summary>
    public enum ConfidenceCalcType
    {
        /// <summary>
        /// Стандартный (альфа).
        /// </summary>
        Standard,

        /// <summary>
        /// Умноженное значение.
        /// </summary>
        Multiplied,

        /// <summary>
        /// Умноженное среднее значение.
        /// </summary>
        MultipliedAverage,

        /// <summary>
        /// Среднее значение.
        /// </summary>
        Average
    }
}

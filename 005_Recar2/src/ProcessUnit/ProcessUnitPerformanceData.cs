namespace Recar2.ProcessUnit
{
    /// <summary>
    /// Данные о производительности блока обработки
    /// </summary>
    public sealed class ProcessUnitPerformanceData
    {
        #region Public interface

        /// <summary>
        /// Полное кол-во кадров (всего)
        /// </summary>
        public ulong TotalFrameCount { get; set; }

        /// <summary>
        /// Полное кол-во потеряных кадров (всего)
        /// </summary>
        public ulong MissingFrameCount { get; set; }

        /// <summary>
        /// Полное кол-во кадров за последний расчет производительности
        /// </summary>
        public ulong LastTotalFrameCount { get; set; }

        /// <summary>
        /// Полное кол-во потеряных кадров за последний расчет производительности
        /// </summary>
        public ulong LastMissingFrameCount { get; set; }

        /// <summary>
        /// Частота кадров в секунду (с размерностью 100 кадров)
        /// </summary>
        public double Fps { get; set; }

        #endregion
    } // ProcessUnitPerformanceData
}

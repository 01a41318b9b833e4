namespace Recar2.Controls
{
    /// <summary>
    /// Перечисление устройств для выполнения вычислений.
    /// </summary>
    public enum OpenVinoDevice
    {
        /// <summary>Центральный процессор.</summary>
        CPU = 0,

        /// <summary>Графический процессор.</summary>
        GPU = 1,

        /// <summary>Виртуальный процессор для распределения между несколькими устройствами.</summary>
        MULTI = 2,

        /// <summary>Специализированный интегрированный процессор Intel GNA.</summary>
        GNA = 3
    }
}

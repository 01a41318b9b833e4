using Dalledor.Localization;

namespace Recar2.Core
{
    /// <summary>
    /// Режим блокировки по предыдущему решению алгоритма
    /// </summary>
    [LocalizationScope("Recar2.Core.BlockByPrevDecisionMode")]
    public enum BlockByPrevDecisionMode
    {
        /// <summary>
        /// Решение блокируемого алгоритма должно быть первым
        /// </summary>
        [StringId("BlockFromDecisionIsFirst")]
        First,

        /// <summary>
        /// Решение блокируемого алгоритма должно быть последним
        /// </summary>
        [StringId("BlockFromDecisionIsLast")]
        Last
    }
}

/*
 * Holds a process-wide static flag, IsHorizontalLabeling, that callers can set at runtime.
 */
using System;

namespace Recar2.Algorithms
{
    [Obsolete("Временный класс для настройки алгоритмов для тестирования.")]
    public static class TestAlgorithmSwitcher
    {
        public static bool IsHorizontalLabeling { get; set; }
        
    }
}

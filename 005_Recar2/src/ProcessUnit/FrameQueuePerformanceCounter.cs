using System;

namespace Recar2.ProcessUnit
{
    /// <summary>
    /// Счетчик производительности очереди буферов кадров
    /// </summary>
    internal sealed class FrameQueuePerformanceCounter
    {
        #region Public interface

        /// <summary>
        /// Добавлено
        /// </summary>
        public ulong Added { get; private set; }

        /// <summary>
        /// Пропущено, т.к. очередь переполнена
        /// </summary>
        public ulong Missing { get; private set; }

        /// <summary>
        /// Добавлено (для вычисления Fps)
        /// </summary>
        public ulong LastAdded { get; private set; }

        /// <summary>
        /// Пропущено (для вычисления Fps)
        /// </summary>
        public ulong LastMissing { get; private set; }

        /// <summary>
        /// Частота кадров в секунду (с размерностью 100 кадров)
        /// </summary>
        public double Fps { get; private set; }

        /// <summary>
        /// Кол-во кадров для вычисления частоты
        /// </summary>
        public ulong LastCount { get; set; } = 100;

        /// <summary>
        /// Поместить в очередь?
        /// </summary>
        /// <param name="overflow">переполнение</param>
        /// <param name="created">время создания буфера кадров</param>
        public void Enqueue(bool overflow, DateTimeOffset created)
        {
            // The rate is updated once LastAdded exceeds LastCount, so each window holds LastCount
            // + 1 frames, 101 by default.
            if (LastAdded > LastCount)
            {
                var timeTicks = created.Ticks;
                // _lastTime starts at zero, so the first Fps value is measured from tick zero and
                // comes out close to zero.
                var durationTicks = timeTicks - _lastTime;
                // Ticks are 100 ns. With 101 frames over 20,000,000 ticks (2 s), 10,000,000 * 101
                // / 20,000,000 = 50.5 fps. A zero duration gives 0 and avoids division by zero.
                Fps = durationTicks == 0 ? 0.0 : (TicksPerSecond*LastAdded)/(double) durationTicks;
                _lastTime = timeTicks;
                LastAdded = 0;
                LastMissing = 0;
            }
            // A frame dropped because of overflow is still counted in Added and LastAdded, so Fps
            // measures incoming frames and not queued ones.
            if (overflow)
            {
                Missing++;
                LastMissing++;
            }
            Added++;
            LastAdded++;
        } // Enqueue

        #endregion

        #region field contract

        private const long TicksPerSecond = 10000000;
        private long _lastTime;

        #endregion
    } // FrameQueuePerformanceCounter
}

using System;
using System.Diagnostics;
using System.Threading;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Video
{
    /// <summary>
    /// Интервальный генератор тактов кадров.
    /// </summary>
    public sealed class IntervalFrameClockGenerator : IFrameClockGenerator
    {
        /// <summary>
        /// The wait never drops below 1 ms, even when compensation computes zero or a negative
        /// delay.
        /// </summary>
        private const int MIN_PAUSE = 1;

        /// <summary>
        /// Thread generating frames
        /// </summary>
        private Thread _thread = null;

        private ManualResetEvent _exitEvent = null;

        /// <summary>
        /// Interval properties.
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// Возвращает True, если генератор работает. В противном случае, false.
        /// </summary>
        public bool Running { get; private set; }

        /// <summary>
        /// Accounts skipping ticks in tick timing computation.
        /// </summary>
        public bool Compensation { get; set; }


        public IntervalFrameClockGenerator()
        {
            Compensation = true;
        }

        #region IDisposable Members
        public void Dispose()
        {
            Stop();
        }
        #endregion

        private readonly Stopwatch _stopwatch = new Stopwatch();

        private readonly object _sync = new object();

        /// <summary>
        /// Старт таймера
        /// </summary>
        public void Start()
        {
            lock (_sync)
            {
                // Running is reset by Stop before the old thread ends; CheckThread then joins that
                // thread, so a restart waits for the previous loop to finish.
                if (Running)
                {
                    throw new InvalidOperationException("Generator already started");
                }

                CheckThread();

                // Each run gets its own exit event, because the thread closes it in its finally
                // block.
                _exitEvent = new ManualResetEvent(false);

                _thread = new Thread(ProcThread);
                _thread.Name = "IntervalFrameClockGenerator";

                Running = true;
                _thread.Start();
            }
        }

        private void CheckThread()
        {
            if(_thread == null)
            {
                return;
            }

            if(_thread.IsAlive)
            {
                _thread.Join();
            }
        }

        /// <summary>
        ///  Остановка таймера.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                if (!Running)
                {
                    return;
                }

                Running = false;
                try
                {
                    // The thread closes the event when it ends, so it may already be closed here.
                    _exitEvent.Set();
                }
                catch (ObjectDisposedException)
                {
                }
                // Stop does not wait for the thread; a Step handler already in progress may still
                // complete after Stop returns.
                
            }
        }

        #region Timer generation
        // Поток, который генерирует кадры с интервалом Interval
        private void ProcThread()
        {
            // Суммарное ожидаемое время тиков, мс
            long skipped = 0;

            // Interval is sampled at start, and with compensation on it is also read on every
            // tick.
            int delay = Interval;

            _stopwatch.Restart();
            try
            {
                while (!_exitEvent.WaitOne(System.Math.Max(delay, MIN_PAUSE), true))
                {
                    var step = Step;
                    if (step != null)
                        step(this, EventArgs.Empty);

                    if (Compensation)
                    {
                        skipped += Interval;
                        // The delay targets the ideal schedule: with Interval 40 and 130 ms
                        // elapsed after 3 ticks (120 ms), the next wait is 30 ms.
                        delay = Interval - (int) (_stopwatch.ElapsedMilliseconds - skipped);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from a Step handler ends the loop and is only logged; Running
                // stays true until Stop is called.
                Log.Error("IntervalFrameClockGenerator.ProcThread fail", ex);
            }
            finally
            {
                _stopwatch.Stop();
                _exitEvent.Close();
            }
        }
        #endregion
        #region IFrameClockGenerator Implementation

        /// <summary>
        /// Event fires on interval
        /// </summary>
        public event EventHandler Step;
        #endregion

        private static readonly ILog Log = LogManager.GetLog<IntervalFrameClockGenerator>();

    }
}

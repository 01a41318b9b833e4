/*
 * Raises Step from a System.Threading.Timer callback on the thread pool; the timer is created with
 * both times Infinite and runs only after Start or an Interval change while running.
 */
using System;
using System.Threading;

namespace Dalledor.Video
{
    /// <summary>
    /// Таймер, основанный на <see cref="Timer"/>. Точные интервалы не гарантируются.
    /// </summary>
    public sealed class TimerFrameClockGenerator : IFrameClockGenerator
    {
        private readonly Timer _timer;
        
        private int _interval;


        public int Interval
        {
            get { return _interval; }
            set
            {
                _interval = value;
                // Changing Interval while running restarts with due time 0, so a tick fires at
                // once.
                if (Running)
                    _timer.Change(0, _interval);
            }
        }

        public bool Running { get; private set; }

        public TimerFrameClockGenerator()
        {
            _timer = new Timer(Callback, this, Timeout.Infinite, Timeout.Infinite);
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
            _timer.Dispose();
        }


        #endregion
        #region Implementation of IFrameClockGenerator

        public void Start()
        {
            // Due time 0 gives an immediate first Step, then one every _interval ms; an interval
            // of 0 gives only that single tick.
            _timer.Change(0, _interval);
            Running = true;
        }

        public void Stop()
        {
            Running = false;
            // A callback already queued may still raise Step after Stop returns.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public event EventHandler Step;

        private void Callback(object state)
        {
            var step = Step;
            if (step != null)
                step(this, EventArgs.Empty);
        }

        #endregion
    }
}

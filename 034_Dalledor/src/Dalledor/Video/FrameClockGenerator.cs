/*
 * Produces periodic Step events from two background threads. One thread waits out each interval
 * and then signals. The other thread turns each signal into a thread-pool call that raises Step.
 * HiresFrameClockGenerator forwards Interval, Start, Stop, Running and Dispose to its HiresTimer,
 * and its Callback raises Step with itself as sender. Start must not be called again until Stop
 * has run, since Stop sets the shared manual-reset exit event that ends both threads and then
 * joins them.
 */
using System;
using System.Threading;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Video
{
    public sealed class HiresFrameClockGenerator : IFrameClockGenerator
    {
        private readonly HiresTimer _timerHires = null;

        public int Interval
        {
            get { return _timerHires.Interval; }
            set { _timerHires.Interval = value; }
        }

        public void Start()
        {
            _timerHires.Start();
        }

        public void Stop()
        {
            _timerHires.Stop();
        }

        public event EventHandler Step;

        #region Constructors
        public HiresFrameClockGenerator()
        {
            // The state passed here goes back into Callback, which ignores it and uses this as
            // sender.
            _timerHires = new HiresTimer(Callback, this);
        }

        private void Callback(object state)
        {
            // The event is read once into a local, so a handler removed between the check and the
            // call cannot produce a null call.
            var step = Step;
            if (step != null)
                step(this, EventArgs.Empty);
        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            _timerHires.Dispose();
        }

        #endregion

        public bool Running
        {
            get { return _timerHires.Running; }
        }
    }

    /// <summary>
    /// Высокоточный интервалтаймер.
    /// </summary>
    internal sealed class HiresTimer : IDisposable
    {
        public int Interval { get; set; }

        /// <summary>
        /// Running depends only on the fire thread reference, which Start sets and Stop clears
        /// after both joins.
        /// </summary>
        public bool Running => _threadFireEvent != null;

        private Thread _threadInterval = null;
        private Thread _threadFireEvent = null;

        /// <summary>
        /// Manual reset, so one Set is seen by both threads and stays signalled until the next
        /// Start resets it.
        /// </summary>
        private readonly EventWaitHandle _ewhExit = new ManualResetEvent(false);
        /// <summary>
        /// Auto reset, so ticks set before the fire thread waits again merge into one pending tick.
        /// </summary>
        private readonly EventWaitHandle _ewhInterval = new AutoResetEvent(false);
        private readonly TimerCallback _callback;
        private readonly object _state;

        public HiresTimer(TimerCallback callback, object state)
        {
            _callback = callback ?? throw new ArgumentNullException("callback");
            _state = state;

            // The default period is 100 ms; IntervalThreadProc reads Interval at every wait, so a
            // change applies from the next tick.
            Interval = 100;

        }

        #region Implementation of IDisposable
        public void Dispose()
        {
            Stop();
        }
        #endregion

        public void Start()
        {
            if (_threadFireEvent != null || _threadInterval != null)
                throw new InvalidOperationException("Already start");

            // Without this reset, an exit event left set by an earlier Stop would end both new
            // threads at once.
            _ewhExit.Reset();

            _threadFireEvent = new Thread(FireEventProc);
            _threadFireEvent.IsBackground = true;
            _threadFireEvent.Name = "HiresTimer1";

            _threadInterval = new Thread(IntervalThreadProc);
            _threadInterval.IsBackground = true;
            _threadInterval.Name = "HiresTimer2";

            _threadFireEvent.Start();
            _threadInterval.Start();
        }

        public void Stop()
        {
            _ewhExit.Set();

            if (_threadInterval != null && _threadInterval.IsAlive)
                _threadInterval.Join();

            if (_threadFireEvent != null && _threadFireEvent.IsAlive)
                _threadFireEvent.Join();

            _threadInterval = null;
            _threadFireEvent = null;
        }

        private void FireEventProc()
        {
            var handles = new[] { _ewhExit, _ewhInterval };
            while (true)
            {
                // WaitAny reports the lowest signalled index, so exit at index 0 wins over a
                // pending tick.
                int h = WaitHandle.WaitAny(handles);

                if (h == 0)/* exit event*/
                    break;
                // handles[1] == _ewhInterval
                FireCallback();
            }
        }

        private void FireCallback()
        {
            // Queued to the thread pool so a slow callback does not hold up waiting; calls can
            // overlap when the callback runs longer than Interval.
            ThreadPool.QueueUserWorkItem((state) =>
                                         {
                                             _callback(state);
                                         }, _state);
        }

        private void IntervalThreadProc()
        {
            while (true)
            {
                // WaitOne returns true only when exit is set; a timeout means one interval has
                // passed.
                if (_ewhExit.WaitOne(Interval))
                {
                    //exit event
                    break;
                }
                _ewhInterval.Set();
            }
        }
    }
}

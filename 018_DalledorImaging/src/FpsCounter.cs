/*
 * Counts frames reported through Increment and, once per second on a thread-pool timer, publishes
 * the count as Value. The timer starts on the first frame after Value has dropped to zero. It
 * stops after a second with no frames, or on Reset. _syncRoot guards the counter and timer
 * changes, while events are raised outside the lock.
 */
using System;
using System.Threading;

using Timer = System.Threading.Timer;

namespace Dalledor.Imaging
{
   public sealed class FpsCounter : IDisposable
   {
      public event EventHandler ValueChanged;
      public event EventHandler FrameTick;

      private Timer _timer;
      private int _counter;
      private int _value;

      private readonly object _syncRoot = new object();

      public FpsCounter()
      {
         // Created stopped; the first Increment starts it.
         _timer = new Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
      }

      public int Value => Volatile.Read(ref _value);

      /// <summary>
      /// Read without the lock, so it may lag behind a concurrent Increment.
      /// </summary>
      public int Accumulated => _counter;

      private void OnTimerTick(object state)
      {
         int value;
         int old;

         lock (_syncRoot)
         {
            value = _counter;
            _counter = 0;

            // Example: with no frames in the last second the value is 0 and the timer halts. The
            // next Increment restarts it because _value is then 0.
            if (value == 0) // Stopped
               _timer?.Change(Timeout.Infinite, Timeout.Infinite);

            old = Interlocked.Exchange(ref _value, value);
         }

         // Raised outside the lock on the timer thread, and only when the published value changed,
         // e.g. 30 to 29.
         if (old != value)
            ValueChanged?.Invoke(this, EventArgs.Empty);
      }

      public void Increment()
      {
         lock (_syncRoot)
         {
            _counter++;

            // Also true after the timer has stopped itself on an idle second, since that leaves
            // _value at 0 as well.
            if (_counter == 1 && _value == 0)  // First tick after Reset
               _timer?.Change(1000, 1000);
         }

         FrameTick?.Invoke(this, EventArgs.Empty);
      }

      public void Reset()
      {
         int old;

         lock (_syncRoot)
         {
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            _counter = 0;
            old = Interlocked.Exchange(ref _value, 0);
         }

         if (old != 0)
            ValueChanged?.Invoke(this, EventArgs.Empty);
      }

      public bool IsDisposed => _timer == null;

      public void Dispose()
      {
         if (!IsDisposed)
         {
            lock (_syncRoot)
            {
               if (_timer != null)
               {
                  _timer.Dispose();
                  // Nulling the field makes IsDisposed true and turns later Change calls through
                  // ?. into no-ops.
                  _timer = null;
               }
            }
         }
      }
   }
}

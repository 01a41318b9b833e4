using System;
using System.Threading;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Trigger device for watchdog.
	/// </summary>
	internal sealed class WatchdogTrigger : IWatchdogTrigger
	{
		private readonly ManualResetEvent _evhExit;
		private Thread _thread;
		private readonly object _syncRoot;
		/// <summary>
		/// Volatile so a delay set from another thread is used on the worker's next wait.
		/// </summary>
		private volatile int _triggerDelay;

		/// <summary>
		/// Creates new instance of the <see cref="WatchdogTrigger"/> class.
		/// </summary>
		/// <param name="watchdog">The watchdog device.</param>
		/// <exception cref="ArgumentNullException"><paramref name="watchdog"/> is null reference. </exception>
		public WatchdogTrigger(IWatchdog watchdog)
		{
			Verify.Argument.IsNotNull(watchdog, nameof(watchdog));
			Watchdog = watchdog;
			_evhExit = new ManualResetEvent(false);
			_syncRoot = new object();
			// The default delay is the midpoint of the device range, e.g. min 1000 and max 5000
			// give 3000 ms.
			_triggerDelay = (watchdog.Maximum + watchdog.Minimum) / 2;
		}

		/// <summary>
		/// Gets watchdog device used to trigger.
		/// </summary>
		public IWatchdog Watchdog { get; }

		/// <summary>
		/// Gets a value indicating whether trigger device is active.
		/// </summary>
		public bool Running
		{
			get
			{
				lock (_syncRoot)
				{
					return _thread != null;
				}
			}
		}

		/// <summary>
		/// Gets or sets watchdog triggering timeout.
		/// </summary>
		public int TriggerDelay
		{
			get { return _triggerDelay; }
			set { _triggerDelay = value; }
		}

		/// <summary>
		/// Starts the trigger device.
		/// </summary>
		public void Start()
		{
			Verify.State.IsFalse(IsDisposed, "WatchdogTrigger is disposed.");
			lock (_syncRoot)
			{
				Verify.State.IsFalse(_thread != null, "Already started.");
				// The event stays set after a Stop, so it must be reset or the new thread would
				// exit at once.
				_evhExit.Reset();
				_thread = new Thread(ThreadProc)
				{
					Name = " Trigger Thread " + Watchdog.GetType().Name,
					Priority = ThreadPriority.AboveNormal,
					IsBackground = true,
				};
				_thread.Start();
			}
		}

		private void ThreadProc()
		{
			try
			{
				while (true)
				{
					// Waiting on the exit event instead of sleeping lets Stop wake the thread
					// right away.
					if (_evhExit.WaitOne(_triggerDelay))
						break; // Exit requested.
					try
					{
						// The trigger fires only while the device is active. Device errors are
						// ignored so the loop keeps running.
						if (Watchdog.Active)
							Watchdog.Trigger();
					}
					catch
					{
						// IGNORE.
					}
				}
			}
			catch (ThreadInterruptedException)
			{
				// IGNORE.
			}
			catch (ThreadAbortException)
			{
				// IGNORE.
			}
		}

		/// <summary>
		/// Stops the trigger device.
		/// </summary>
		public void Stop()
		{
			Verify.State.IsFalse(IsDisposed, "WatchdogTrigger is disposed.");
			lock (_syncRoot)
			{
				if (_thread != null)
				{
					try
					{
						_evhExit.Set();
						// Join runs inside the lock, so Start and Running block until the worker
						// has exited.
						_thread.Join();
					}
					catch
					{
						// IGNORE.
					}

					_thread = null;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether trigger is disposed.
		/// </summary>
		public bool IsDisposed { get; private set; }

		/// <inheritdoc />
		public void Dispose()
		{
			if (!IsDisposed)
			{
				// Stop must come first because the worker waits on the event that is disposed
				// next.
				Stop();
				_evhExit.Dispose();
				IsDisposed = true;
			}
		}
	}
}

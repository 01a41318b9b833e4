using System;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// AdvLib watchdog device.
	/// </summary>
	internal sealed class AdvLibWatchdog : IWatchdog
	{
		/// <summary>
		/// Get value indicating if AdvLib watchdog is available. 
		/// </summary>
		public static bool Available
		{
			// The result is worked out once and cached under the lock. A failed init or any
			// exception caches false, so the native library is never probed again in this process.
			get
			{
				lock (_syncRoot)
				{
					if (!_availableChecked)
					{
						try
						{
							if (AdvLibApi.AdvLibInit())
								_available = AdvLibApi.AdvLibWDAvailable();
						}
						catch
						{
							_available = false;
						}

						// Set even after a failure so later calls return the cached value rather
						// than retrying init.
						_availableChecked = true;
					}

					return _available;
				}
			}
		}

		/// <summary>
		/// Get AdvLib instance. 
		/// </summary>
		public static IWatchdog Instance
		{
			get
			{
				// Available takes the same lock again; Monitor locks are re-entrant, so this
				// cannot deadlock.
				lock (_syncRoot)
				{
					if (_instance != null)
						return _instance;
					if (Available)
					{
						_instance = new AdvLibWatchdog();
						return _instance;
					}

					return null;
				}
			}
		}

		/// <summary>
		/// Creates new instance of the <see cref="AdvLibWatchdog"/> class.
		/// </summary>
		private AdvLibWatchdog()
		{
			// A failed range query throws out of the Instance getter and leaves _instance null, so
			// the next call tries again.
			if (!AdvLibApi.AdvLibWDGetRange(out _minimum, out _maximum, out _stepping))
				throw new Exception("Failed to create AdvLib watchdog.");
		}

		/// <summary>
		/// Gets the timeout minimum in milliseconds.
		/// </summary>
		public int  Minimum => _minimum;

		/// <summary>
		/// Gets the timeout maximum in milliseconds.
		/// </summary>
		public int Maximum => _maximum;

		/// <summary>
		/// Gets the timeout stepping in milliseconds.
		/// </summary>
		public int Stepping => _stepping;

		/// <summary>
		/// Gets a value indicating whether the watchdog is active.
		/// </summary>
		public bool Active { get; private set; }

		/// <summary>
		/// Gets a watchdog counter. Returns the current watchdog counter.
		/// </summary>
		public int Timeout { get; private set; }

		/// <summary>
		/// Starts the watchdog.
		/// </summary>
		/// <param name="timeout">The time in milliseconds after which the counter should reach zero.</param>
		public void Start(int timeout)
		{
			// The same value is used for the first period and every later one.
			if (!AdvLibApi.AdvLibWDSetConfig(timeout, timeout))
				throw new Exception("Failed to init AdvLib watchdog.");

			Active = true;
			Timeout = timeout;
		}

		/// <summary>
		/// Starts the watchdog.
		/// </summary>
		/// <param name="firstTimeout">The time in milliseconds after which the counter should reach zero first time.</param>
		/// <param name="timeout">The time in milliseconds after which the counter should reach zero.</param>
		public void Start(int firstTimeout, int timeout)
		{
			if (!AdvLibApi.AdvLibWDSetConfig(firstTimeout, timeout))
				throw new Exception("Failed to init AdvLib watchdog.");

			Active = true;
			Timeout = timeout;
		}

		/// <summary>
		/// Triggers a watchdog.
		/// </summary>
		public void Trigger()
		{
			if (!Active)
				throw new InvalidOperationException("Watchdog is not active.");
			AdvLibApi.AdvLibWDTrigger();
		}

		/// <summary>
		/// Stop the watchdog.
		/// </summary>
		public void Stop()
		{
			// Active is cleared only when disabling succeeds, so a failed Stop can be retried.
			if (Active && AdvLibApi.AdvLibWDDisable())
				Active = false;
		}

		/// <summary>
		/// Disposes watchdog driver.
		/// </summary>
		public void Dispose()
		{
			// Errors are swallowed and Active is cleared either way, so Dispose always goes on to
			// uninit.
			if (Active)
			{
				try
				{
					AdvLibApi.AdvLibWDDisable();
				}
				catch
				{
				}

				Active = false;
			}

			try
			{
				AdvLibApi.AdvLibUnInit();
			}
			catch
			{
			}
		}

		private readonly int _minimum;
		private readonly int _maximum;
		private readonly int _stepping;
		private static bool _availableChecked;
		private static bool _available;
		private static readonly object _syncRoot = new object();
		private static AdvLibWatchdog _instance;
	}
}

using System.Collections.Generic;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Watchdog device factory.
	/// </summary>
	public static class Watchdogs
	{
		private static readonly List<IWatchdog> _watchdogs;

		/// <summary>
		/// Class constructor.
		/// </summary>
		static Watchdogs()
		{
			// The list is filled once per process. Errors are swallowed, so List can be empty and
			// Default then returns null.
			_watchdogs = new List<IWatchdog>();
			try
			{
				// Search for AdvLib watchdog first.
				if (AdvLibWatchdog.Available)
					_watchdogs.Add(AdvLibWatchdog.Instance);
			}
			catch
			{
				// IGNORE.
			}
		}

		/// <summary>
		/// Gets list of watchdog devices installed in the system.
		/// </summary>
		public static IEnumerable<IWatchdog> List => _watchdogs;

		/// <summary>
		/// Gets default watchdog device.
		/// </summary>
		public static IWatchdog Default
		{
			get 
			{
				if (_watchdogs.Count == 0)
					return null;
				// The first device added is the default, so the order of the checks above sets the
				// preference.
				return _watchdogs[0];
			}
		}

		/// <summary>
		/// Gets default watchdog trigger device.
		/// </summary>
		/// <param name="watchdog">The watchdog.</param>
		/// <exception cref="ArgumentNullException"><paramref name="watchdog"/> is a null reference.</exception>
		public static IWatchdogTrigger GetWatchdogTrigger(IWatchdog watchdog)
		{
			Verify.Argument.IsNotNull(watchdog, nameof(watchdog));
			// Each call builds a new trigger with its own thread; triggers are not shared.
			return new WatchdogTrigger(watchdog);
		}
	}
}

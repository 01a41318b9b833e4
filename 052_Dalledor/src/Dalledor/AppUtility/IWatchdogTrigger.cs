using System;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Triggers a watchdog device from a thread of its own.
	/// </summary>
	public interface IWatchdogTrigger : IDisposable
	{
		/// <summary>Gets the watchdog device triggered.</summary>
		IWatchdog Watchdog { get; }

		/// <summary>Gets a value indicating whether the trigger is running.</summary>
		bool Running { get; }

		/// <summary>Gets or sets the delay between triggers in milliseconds.</summary>
		int TriggerDelay { get; set; }

		/// <summary>Starts triggering.</summary>
		void Start();

		/// <summary>Stops triggering.</summary>
		void Stop();
	}
}

using System;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Watchdog device: once started, it must be triggered before its timeout runs out.
	/// </summary>
	public interface IWatchdog : IDisposable
	{
		/// <summary>Gets the timeout minimum in milliseconds.</summary>
		int Minimum { get; }

		/// <summary>Gets the timeout maximum in milliseconds.</summary>
		int Maximum { get; }

		/// <summary>Gets the timeout stepping in milliseconds.</summary>
		int Stepping { get; }

		/// <summary>Gets a value indicating whether the watchdog is active.</summary>
		bool Active { get; }

		/// <summary>Gets the timeout in milliseconds.</summary>
		int Timeout { get; }

		/// <summary>Starts the watchdog.</summary>
		void Start(int timeout);

		/// <summary>Starts the watchdog with another timeout for the first period.</summary>
		void Start(int firstTimeout, int timeout);

		/// <summary>Triggers the watchdog.</summary>
		void Trigger();

		/// <summary>Stops the watchdog.</summary>
		void Stop();
	}
}

/*
 * Routes the logging subsystem's own diagnostic messages to listeners. The static Debug, Warn and
 * Error methods each pick a prefix and call OnLogReceived. OnLogReceived stamps a LogLog record
 * with the local time and raises the static LogReceived event with a null sender. When no handler
 * is attached, the record is not created and the message is dropped.
 */
using System;

namespace Dalledor.Diagnostics;

internal sealed class LogReceivedEventArgs : EventArgs
{
	public LogReceivedEventArgs(LogLog loglog) 
	{
		LogLog = loglog;
	}

	public LogLog LogLog { get; }
}

/// <summary>
/// Internal diagnostic messages of the logging subsystem,
/// delivered to subscribers of <see cref="LogReceived"/>.
/// </summary>
internal sealed class LogLog 
{
	#region Private Instance Fields

	/// <summary>
	/// These prefixes mark the level of each internal message and are stored with the record.
	/// </summary>
	private const string PREFIX = "log: ";
	private const string ERR_PREFIX = "log:ERROR ";
	private const string WARN_PREFIX = "log:WARN ";

	private DateTime _timeStamp;
	private Type _source;
	private string _prefix;
	private string _message;
	private Exception _exception;
	#endregion // Private Instance Fields

	#region Constructors

	public LogLog(Type source, string prefix, string message, Exception exception)
	{
		// The local time is captured at construction, that is, when the message is raised, not
		// when a handler reads it.
		_timeStamp = System.DateTime.Now;
		_source = source;
		_prefix = prefix;
		_message = message;
		_exception = exception;
	}

	#endregion // Constructors

	#region Static Public Methods

	public static void Debug(Type source, string message)
	{
		OnLogReceived(source, PREFIX, message, null);
	}

	public static void Debug(Type source, string message, Exception exception)
	{
		OnLogReceived(source, PREFIX, message, exception);
	}

	/// <summary>
	/// Because this event is static, handlers stay referenced until they are removed. They run
	/// synchronously on the thread that logged.
	/// </summary>
	public static event EventHandler<LogReceivedEventArgs> LogReceived;

	public static void Warn(Type source, string message)
	{
		OnLogReceived(source, WARN_PREFIX, message, null);
	}

	public static void Warn(Type source, string message, Exception exception)
	{
		OnLogReceived(source, WARN_PREFIX, message, exception);
	}

	public static void Error(Type source, string message)
	{
		OnLogReceived(source, ERR_PREFIX, message, null);
	}

	public static void Error(Type source, string message, Exception exception)
	{
		OnLogReceived(source, ERR_PREFIX, message, exception);
	}

	public static void OnLogReceived(Type source, string prefix, string message, Exception exception)
	{
		// The null-conditional Invoke reads the delegate once, so a handler removed concurrently
		// cannot make it null between the check and the call.
		LogReceived?.Invoke(null, new LogReceivedEventArgs(new LogLog(source, prefix, message, exception)));
	}

	#endregion // Public Static Methods
}

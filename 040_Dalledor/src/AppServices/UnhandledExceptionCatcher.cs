using System;
using System.Diagnostics;
using Dalledor.Framework;

namespace Dalledor.AppServices
{
	/// <summary>
	/// Catches application crashes that are caused by unhandled exceptions. Ignores crashes
	/// that occur under an attached debugger unless asked to catch them there too.
	/// </summary>
	public class UnhandledExceptionCatcher : IExceptionCatcher, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UnhandledExceptionCatcher" /> class.
		/// </summary>
		/// <param name="exceptionConverter">A converter for an outgoing exception.
		/// <see langword="null" /> or converter returning <see langword="null" />, causes the original exception to be used instead.</param>
		/// <param name="catchInDebugger"><see langword="true" /> to catch exceptions in the debugger, <see langword="false" /> to ignore them.</param>
		public UnhandledExceptionCatcher(Converter<Exception, Exception> exceptionConverter = null, bool catchInDebugger = false)
		{
			_exceptionConverter = exceptionConverter;
			_catchInDebugger = catchInDebugger;
			SubscribeToEvents();
		}

		private void SubscribeToEvents()
		{
			// Decided once at construction; attaching a debugger later does not change the
			// subscription.
			if (ShouldHandleUnhandledExceptions)
			{
				AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
			}

			// The ProcessExit hook unsubscribes on shutdown even when Dispose is never called.
			AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
		}

		private void UnsubscribeFromEvents()
		{
			// Re-evaluates the debugger check, so a debugger attached after construction can leave
			// the crash handler subscribed.
			if (ShouldHandleUnhandledExceptions)
			{
				AppDomain.CurrentDomain.UnhandledException -= UnhandledExceptionHandler;
			}

			AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
		}

		private void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs args)
		{
			// Non-Exception objects thrown from other languages are ignored and the runtime's
			// default crash path proceeds.
			var exception = args.ExceptionObject as Exception;
			if (exception != null)
			{
				HandleUnhandledException(exception);
			}
		}

		protected void HandleUnhandledException(Exception originalException)
		{
			// If exception converter exists, convert the exception. If the result is null, just use the original exception.
			var convertedException = ConvertException(originalException) ?? originalException;

			var e = new ExceptionEventArgs(originalException, convertedException);

			// Handlers may set e.ExitCode before the process exits with it.
			OnExceptionCaught(e);

			SafelyExitApplicationAfterFail(e.ExitCode);
		}

		private void OnProcessExit(object sender, EventArgs args)
		{
			Dispose();
		}

		protected bool ShouldHandleUnhandledExceptions
		{
			get { return _catchInDebugger || !Debugger.IsAttached; }
		}

		protected Exception ConvertException(Exception originalExc)
		{
			if (_exceptionConverter == null)
				return originalExc;
			return _exceptionConverter(originalExc);
		}

		~UnhandledExceptionCatcher()
		{
			Dispose(false);
		}

		protected static void SafelyExitApplicationAfterFail(int exitCode)
		{
			// Environment.Exit ends the process, so nothing after this call in the handler runs.
			Environment.Exit(exitCode);
		}

		protected virtual void Dispose(bool disposing)
		{
			UnsubscribeFromEvents();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		private readonly Converter<Exception, Exception> _exceptionConverter;
		private readonly bool _catchInDebugger;

		/// <summary>
		/// Raises the <see cref="ExceptionCaught"/> event.
		/// </summary>
		/// <param name="e">The <see cref="ExceptionEventArgs" /> instance containing the event data.</param>
		protected virtual void OnExceptionCaught(ExceptionEventArgs e)
		{
			ExceptionCaught?.Invoke(this, e);
		}

		/// <summary>
		/// Register a new handler to catch the unhandled exceptions.
		/// </summary>
		public event EventHandler<ExceptionEventArgs> ExceptionCaught;
	}
}

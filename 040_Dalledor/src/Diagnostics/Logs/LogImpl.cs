/*
 * Implements the log API as a thin layer over one ILogger: each method fixes the level by its name
 * (Debug, Info, Warn, Error, Fatal) and makes a single _logger.Log(level, message, exception)
 * call. Plain methods pass the message object through untouched, while the *Format variants first
 * build a string with string.Format, using either the caller's provider or the instance's
 * FormatProvider. Formatting always runs before the logger is called, so its cost and any
 * FormatException come before the logger sees the event. No state is kept besides the wrapped
 * logger and the format provider, and calls can be made in any order.
 */
using System;
using System.Globalization;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Default implementation of log.
/// </summary>
internal sealed class LogImpl : ILog
{
    /// <summary>
    /// Set once by the constructor and never replaced; all logging goes through this logger, which
    /// receives the level, message and optional exception.
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    /// Used by every *Format overload that has no IFormatProvider parameter, read at the moment of
    /// each call, so changing it affects later calls only; the invariant culture default keeps
    /// numbers and dates the same on every machine, e.g. 1.5 is formatted as "1.5", not "1,5".
    /// </summary>
    public IFormatProvider FormatProvider { get; set; } = CultureInfo.InvariantCulture;

    /// <summary>
    /// The logger is checked against null before being stored, so later calls use _logger without a
    /// check.
    /// </summary>
    public LogImpl(ILogger logger)
    {
        Verify.Argument.IsNotNull(logger, nameof(logger));

        _logger = logger;
    }

    /// <summary>
    /// The only entry point whose level comes from the caller rather than the method name; it has
    /// no exception parameter and always passes null.
    /// </summary>
    public void Message(Level level, object? message)
    {
        _logger.Log(level, message, null);
    }    
    
    /// <summary>
    /// The message goes to the logger as an object; turning it into text, if needed, is left to the
    /// logger.
    /// </summary>
    public void Debug(object? message)
    {
        _logger.Log(Level.Debug, message, null);
    }

    /// <summary>
    /// The exception, which may be null, goes to the logger next to the message and is not merged
    /// into the message text.
    /// </summary>
    public void Debug(object? message, Exception? exc)
    {
        _logger.Log(Level.Debug, message, exc);
    }

    /// <summary>
    /// Formatting uses FormatProvider; e.g. DebugFormat("{0} of {1}", 3, 5) logs the string "3 of
    /// 5" at Level.Debug with no exception. A placeholder index past the end of args makes
    /// string.Format throw before anything is logged.
    /// </summary>
    public void DebugFormat(string format, params object?[] args)
    {
        _logger.Log(Level.Debug, string.Format(FormatProvider,format, args), null);
    }

    /// <summary>
    /// The caller's provider is used for this call only and FormatProvider is left as it is; a null
    /// provider makes string.Format use the current culture.
    /// </summary>
    public void DebugFormat(IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Debug, string.Format(provider, format, args), null);
    }

    /// <summary>
    /// Exception-first overloads use the same formatting as the ones without an exception; only the
    /// third argument to Log changes from null to exc.
    /// </summary>
    public void DebugFormat(Exception exc, string format, params object?[] args)
    {
        _logger.Log(Level.Debug, string.Format(FormatProvider, format, args), exc);
    }

    /// <summary>
    /// Combines an explicit provider with an exception; the formatted text and exc are passed to
    /// the logger together.
    /// </summary>
    public void DebugFormat(Exception exc, IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Debug, string.Format(provider, format, args), exc);
    }

    /// <summary>
    /// Generic overloads skip the params array, but string.Format takes its arguments as object, so
    /// a value-type arg0 is boxed here anyway.
    /// </summary>
    public void DebugFormat<T>(string format, T arg0)
    {
         _logger.Log(Level.Debug, string.Format(FormatProvider, format, arg0), null);
    }
    
    public void DebugFormat<T0, T1>(string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Debug, string.Format(FormatProvider, format, arg0, arg1), null);
    }

    public void DebugFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Debug, string.Format(FormatProvider, format, arg0, arg1, arg2), null);
    }

    /// <summary>
    /// Same pattern as the generic overloads above, but the caller's provider takes the place of
    /// FormatProvider.
    /// </summary>
    public void DebugFormat<T>(IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Debug, string.Format(provider, format, arg0), null);
    }

    public void DebugFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Debug, string.Format(provider, format, arg0, arg1), null);
    }

    public void DebugFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Debug, string.Format(provider, format, arg0, arg1, arg2), null);
    }

    /// <summary>
    /// Formats with FormatProvider and attaches exc; e.g. DebugFormat(ex, "id={0}", 7) logs "id=7"
    /// with ex.
    /// </summary>
    public void DebugFormat<T>(Exception exc, string format, T arg0)
    {
         _logger.Log(Level.Debug, string.Format(FormatProvider, format, arg0), exc);
    }
    
    public void DebugFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Debug, string.Format(FormatProvider, format, arg0, arg1), exc);
    }

    public void DebugFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Debug, string.Format(FormatProvider, format, arg0, arg1, arg2), exc);
    }

    /// <summary>
    /// The last three Debug overloads take exception, provider and one to three typed arguments, in
    /// that order.
    /// </summary>
    public void DebugFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Debug, string.Format(provider, format, arg0), exc);
    }

    public void DebugFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Debug, string.Format(provider, format, arg0, arg1), exc);
    }

    public void DebugFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Debug, string.Format(provider, format, arg0, arg1, arg2), exc);
    }
    





    /// <summary>
    /// Info overloads mirror the Debug set one for one; only the Level.Info passed to the logger
    /// differs.
    /// </summary>
    public void Info(object? message)
    {
        _logger.Log(Level.Info, message, null);
    }

    public void Info(object? message, Exception? exc)
    {
        _logger.Log(Level.Info, message, exc);
    }

    /// <summary>
    /// Formatting with FormatProvider happens here, before the logger is called, even if the event
    /// is later dropped.
    /// </summary>
    public void InfoFormat(string format, params object?[] args)
    {
        _logger.Log(Level.Info, string.Format(FormatProvider, format, args), null);
    }

    public void InfoFormat(IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Info, string.Format(provider, format, args), null);
    }

    public void InfoFormat(Exception exc, string format, params object?[] args)
    {
        _logger.Log(Level.Info, string.Format(FormatProvider, format, args), exc);
    }

    public void InfoFormat(Exception exc, IFormatProvider provider, string format, params object?[] args)
    {        
        _logger.Log(Level.Info, string.Format(provider, format, args), exc);
    }

    /// <summary>
    /// Typed single-argument variant; e.g. InfoFormat("{0} items", 12) logs "12 items" at
    /// Level.Info.
    /// </summary>
    public void InfoFormat<T>(string format, T arg0)
    {
         _logger.Log(Level.Info, string.Format(FormatProvider, format, arg0), null);
    }
    
    public void InfoFormat<T0, T1>(string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Info, string.Format(FormatProvider, format, arg0, arg1), null);
    }

    public void InfoFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Info, string.Format(FormatProvider, format, arg0, arg1, arg2), null);
    }

    public void InfoFormat<T>(IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Info, string.Format(provider, format, arg0), null);
    }

    public void InfoFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Info, string.Format(provider, format, arg0, arg1), null);
    }

    public void InfoFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Info, string.Format(provider, format, arg0, arg1, arg2), null);
    }

    public void InfoFormat<T>(Exception exc, string format, T arg0)
    {
         _logger.Log(Level.Info, string.Format(FormatProvider, format, arg0), exc);
    }
    
    public void InfoFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Info, string.Format(FormatProvider, format, arg0, arg1), exc);
    }

    public void InfoFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Info, string.Format(FormatProvider, format, arg0, arg1, arg2), exc);
    }

    public void InfoFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Info, string.Format(provider, format, arg0), exc);
    }

    public void InfoFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Info, string.Format(provider, format, arg0, arg1), exc);
    }

    public void InfoFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Info, string.Format(provider, format, arg0, arg1, arg2), exc);
    }





    /// <summary>
    /// Warn overloads follow the same layout; each call reaches the logger exactly once at
    /// Level.Warn.
    /// </summary>
    public void Warn(object? message)
    {
        _logger.Log(Level.Warn, message, null);
    }

    public void Warn(object? message, Exception? exc)
    {
        _logger.Log(Level.Warn, message, exc);
    }

    /// <summary>
    /// An invalid format string, such as an unclosed brace, makes string.Format throw a
    /// FormatException to the caller, and nothing is logged.
    /// </summary>
    public void WarnFormat(string format, params object?[] args)
    {
        _logger.Log(Level.Warn, string.Format(FormatProvider,format, args), null);
    }

    public void WarnFormat(IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Warn, string.Format(provider,format, args), null);
    }

    public void WarnFormat(Exception exc, string format, params object?[] args)
    {
        _logger.Log(Level.Warn, string.Format(FormatProvider,format, args), exc);
    }

    public void WarnFormat(Exception exc, IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Warn, string.Format(provider,format, args), exc);
    }

    /// <summary>
    /// Typed Warn variants work as the Debug ones do, with the argument boxed as object when it is
    /// passed to string.Format.
    /// </summary>
    public void WarnFormat<T>(string format, T arg0)
    {
         _logger.Log(Level.Warn, string.Format(FormatProvider, format, arg0), null);
    }
    
    public void WarnFormat<T0, T1>(string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Warn, string.Format(FormatProvider, format, arg0, arg1), null);
    }

    public void WarnFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Warn, string.Format(FormatProvider, format, arg0, arg1, arg2), null);
    }

    public void WarnFormat<T>(IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Warn, string.Format(provider, format, arg0), null);
    }

    public void WarnFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Warn, string.Format(provider, format, arg0, arg1), null);
    }

    public void WarnFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Warn, string.Format(provider, format, arg0, arg1, arg2), null);
    }

    public void WarnFormat<T>(Exception exc, string format, T arg0)
    {
         _logger.Log(Level.Warn, string.Format(FormatProvider, format, arg0), exc);
    }
    
    public void WarnFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Warn, string.Format(FormatProvider, format, arg0, arg1), exc);
    }

    public void WarnFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Warn, string.Format(FormatProvider, format, arg0, arg1, arg2), exc);
    }

    public void WarnFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Warn, string.Format(provider, format, arg0), exc);
    }

    public void WarnFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Warn, string.Format(provider, format, arg0, arg1), exc);
    }

    public void WarnFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Warn, string.Format(provider, format, arg0, arg1, arg2), exc);
    }





    /// <summary>
    /// Error overloads send Level.Error; the plain form leaves the exception slot null.
    /// </summary>
    public void Error(object? message)
    {
        _logger.Log(Level.Error, message, null);
    }

    public void Error(object? message, Exception? exc)
    {
        _logger.Log(Level.Error, message, exc);
    }

    /// <summary>
    /// Uses FormatProvider unless an overload with a provider parameter is chosen.
    /// </summary>
    public void ErrorFormat(string format, params object?[] args)
    {
        _logger.Log(Level.Error, string.Format(FormatProvider,format, args), null);
    }

    public void ErrorFormat(IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Error, string.Format(provider,format, args), null);
    }

    public void ErrorFormat(Exception exc, string format, params object?[] args)
    {
        _logger.Log(Level.Error, string.Format(this.FormatProvider,format, args), exc);
    }

    public void ErrorFormat(Exception exc, IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Error, string.Format(provider,format, args), exc);
    }

    /// <summary>
    /// Typed Error variants; e.g. ErrorFormat("{0} failed", "job") logs "job failed" at
    /// Level.Error.
    /// </summary>
    public void ErrorFormat<T>(string format, T arg0)
    {
         _logger.Log(Level.Error, string.Format(FormatProvider, format, arg0), null);
    }
    
    public void ErrorFormat<T0, T1>(string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Error, string.Format(FormatProvider, format, arg0, arg1), null);
    }

    public void ErrorFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Error, string.Format(FormatProvider, format, arg0, arg1, arg2), null);
    }

    public void ErrorFormat<T>(IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Error, string.Format(provider, format, arg0), null);
    }

    public void ErrorFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Error, string.Format(provider, format, arg0, arg1), null);
    }

    public void ErrorFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Error, string.Format(provider, format, arg0, arg1, arg2), null);
    }

    public void ErrorFormat<T>(Exception exc, string format, T arg0)
    {
         _logger.Log(Level.Error, string.Format(FormatProvider, format, arg0), exc);
    }
    
    public void ErrorFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Error, string.Format(FormatProvider, format, arg0, arg1), exc);
    }

    public void ErrorFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Error, string.Format(FormatProvider, format, arg0, arg1, arg2), exc);
    }

    public void ErrorFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Error, string.Format(provider, format, arg0), exc);
    }

    public void ErrorFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Error, string.Format(provider, format, arg0, arg1), exc);
    }

    public void ErrorFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Error, string.Format(provider, format, arg0, arg1, arg2), exc);
    }
    
    /// <summary>
    /// Fatal overloads are the last set, built like the others and passing Level.Fatal to the
    /// logger.
    /// </summary>
    public void Fatal(object? message)
    {
        _logger.Log(Level.Fatal, message, null);
    }

    public void Fatal(object? message, Exception? exc)
    {
        _logger.Log(Level.Fatal, message, exc);
    }

    /// <summary>
    /// Uses FormatProvider as read at call time, so a provider set after construction is honoured
    /// here.
    /// </summary>
    public void FatalFormat(string format, params object?[] args)
    {
        _logger.Log(Level.Fatal, string.Format(FormatProvider,format, args), null);
    }

    public void FatalFormat(IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Fatal, string.Format(provider,format, args), null);
    }

    public void FatalFormat(Exception exc, string format, params object?[] args)
    {
        _logger.Log(Level.Fatal, string.Format(FormatProvider,format, args), exc);
    }

    public void FatalFormat(Exception exc, IFormatProvider provider, string format, params object?[] args)
    {
        _logger.Log(Level.Fatal, string.Format(provider,format, args), exc);
    }

    /// <summary>
    /// Typed Fatal variants without an exception always pass null as the exception.
    /// </summary>
    public void FatalFormat<T>(string format, T arg0)
    {
         _logger.Log(Level.Fatal, string.Format(FormatProvider, format, arg0), null);
    }
    
    public void FatalFormat<T0, T1>(string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Fatal, string.Format(FormatProvider, format, arg0, arg1), null);
    }

    public void FatalFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Fatal, string.Format(FormatProvider, format, arg0, arg1, arg2), null);
    }

    public void FatalFormat<T>(IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Fatal, string.Format(provider, format, arg0), null);
    }

    public void FatalFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Fatal, string.Format(provider, format, arg0, arg1), null);
    }

    public void FatalFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Fatal, string.Format(provider, format, arg0, arg1, arg2), null);
    }

    public void FatalFormat<T>(Exception exc, string format, T arg0)
    {
         _logger.Log(Level.Fatal, string.Format(FormatProvider, format, arg0), exc);
    }
    
    public void FatalFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Fatal, string.Format(FormatProvider, format, arg0, arg1), exc);
    }

    public void FatalFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Fatal, string.Format(FormatProvider, format, arg0, arg1, arg2), exc);
    }

    public void FatalFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0)
    {
         _logger.Log(Level.Fatal, string.Format(provider, format, arg0), exc);
    }

    public void FatalFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1)
    {
         _logger.Log(Level.Fatal, string.Format(provider, format, arg0, arg1), exc);
    }

    /// <summary>
    /// Largest overload: exception, provider and three typed arguments, formatted in one
    /// string.Format call and logged at Level.Fatal.
    /// </summary>
    public void FatalFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
    {
         _logger.Log(Level.Fatal, string.Format(provider, format, arg0, arg1, arg2), exc);
    }
}

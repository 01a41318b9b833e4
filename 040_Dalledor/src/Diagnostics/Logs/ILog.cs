using System;

namespace Dalledor.Diagnostics.Logs
{
#pragma warning disable CA2254 // Template should be a static expression
    /// <summary>
    /// Provides the <see cref="Level.Debug"/>, <see cref="Level.Info"/>, <see cref="Level.Warn"/>, <see cref="Level.Error"/> and <see cref="Level.Fatal"/> methods for the <see cref="LogEvent"/> structure.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Writes a message with the specified <see cref="Level"/>.
        /// </summary>
        /// <param name="level">The log <see cref="Level"/> for this event.</param>
        /// <param name="message">The message.</param>
        void Message(Level level, object message);

        /// <summary>
        /// Writes a message with the <see cref="Level.Debug"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        void Debug(object message);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Debug"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        void Debug(object message, Exception exc);

        /// <summary>
        /// Writes a message with the <see cref="Level.Debug"/> level using the specified format provider.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void DebugFormat(string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Debug"/> level using the specified format provider.
        /// </summary>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void DebugFormat(IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Debug"/> level.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to format.</param>
        [StringFormatMethod("format")]
        void DebugFormat(Exception exc, string format, params object[] args);

        /// <summary>
        /// Writes an message and exception with the <see cref="Level.Debug"/> level using the specified format provider.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to format.</param>
        [StringFormatMethod("format")]
        void DebugFormat(Exception exc, IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Info"/> level.
        /// </summary>
        /// <param name="message">message</param>
        void Info(object message);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Info"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        void Info(object message, Exception exc);

        /// <summary>
        /// Writes a message with the <see cref="Level.Info"/> level.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void InfoFormat(string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Info"/> level using the specified format provider.
        /// </summary>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void InfoFormat(IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Info"/> level.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to format.</param>
        [StringFormatMethod("format")]
        void InfoFormat(Exception exc, string format, params object[] args);

        /// <summary>
        /// Writes an message and exception with the <see cref="Level.Info"/> level using the specified format provider.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void InfoFormat(Exception exc, IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Warn"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        void Warn(object message);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Warn"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        void Warn(object message, Exception exc);

        /// <summary>
        /// Writes a message with the <see cref="Level.Warn"/> level.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void WarnFormat(string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Warn"/> level using the specified format provider.
        /// </summary>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void WarnFormat(IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Warn"/> level.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to format.</param>
        [StringFormatMethod("format")]
        void WarnFormat(Exception exc, string format, params object[] args);

        /// <summary>
        /// Writes an message and exception with the <see cref="Level.Warn"/> level using the specified format provider.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void WarnFormat(Exception exc, IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Error"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        void Error(object message);

        /// <summary>
        /// Writes a message with the <see cref="Level.Error"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        void Error(object message, Exception exc);

        /// <summary>
        /// Writes a message with the <see cref="Level.Error"/> level.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void ErrorFormat(string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Error"/> level using the specified format provider.
        /// </summary>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void ErrorFormat(IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Error"/> level.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to format.</param>
        [StringFormatMethod("format")]
        void ErrorFormat(Exception exc, string format, params object[] args);

        /// <summary>
        /// Writes an message and exception with the <see cref="Level.Error"/> level using the specified format provider.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void ErrorFormat(Exception exc, IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Fatal"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        void Fatal(object message);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Fatal"/> level.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        void Fatal(object message, Exception exc);

        /// <summary>
        /// Writes a message with the <see cref="Level.Fatal"/> level.
        /// </summary>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void FatalFormat(string format, params object[] args);

        /// <summary>
        /// Writes a message with the <see cref="Level.Fatal"/> level using the specified format provider.
        /// </summary>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void FatalFormat(IFormatProvider provider, string format, params object[] args);

        /// <summary>
        /// Writes a message and exception with the <see cref="Level.Fatal"/> level.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects to format.</param>
        [StringFormatMethod("format")]
        void FatalFormat(Exception exc, string format, params object[] args);

        /// <summary>
        /// Writes an message and exception with the <see cref="Level.Fatal"/> level using the specified format provider.
        /// </summary>
        /// <param name="exc">The <see cref="Exception"/> for this event.</param>
        /// <param name="provider">An implementation of the <see cref="IFormatProvider"/> interface that supplies culture-specific formatting information.</param>
        /// <param name="format">The message.</param>
        /// <param name="args">An array of objects with zero or more objects to format.</param>
        [StringFormatMethod("format")]
        void FatalFormat(Exception exc, IFormatProvider provider, string format, params object[] args);

        #region Shortcut Format Methods

        /// <summary>
        /// Shortcut overloads pack up to three generic arguments into an object array for the
        /// params overload they forward to.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T>(string format, T arg0);

        /// <summary>
        /// Two-argument Debug form; arg0 maps to {0} and arg1 to {1} in the format string.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1>(string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Debug form; the arguments fill {0}, {1} and {2} in this order.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Debug form that forwards the provider, so culture-specific formatting
        /// applies to arg0.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T>(IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Debug form that keeps the provider for culture-specific formatting of both
        /// arguments.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Debug form with a provider; the argument order in the array matches the
        /// placeholders.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Debug form that also carries an exception; the exception is not a format
        /// argument.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T>(Exception exc, string format, T arg0);

        /// <summary>
        /// Two-argument Debug form with an exception; only arg0 and arg1 go into the format array.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Debug form with an exception, forwarding to the exception-and-params
        /// overload.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Debug form taking both an exception and a provider, in that parameter
        /// order.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Debug form with exception and provider; both are passed through unchanged.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Debug form with exception and provider, wrapping arg0 to arg2 in one
        /// array.
        /// </summary>
        [StringFormatMethod("format")]
        void DebugFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Info form; a null arg0 still becomes a single-element array, not a null
        /// array.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T>(string format, T arg0);

        /// <summary>
        /// Two-argument Info form; arg0 and arg1 fill {0} and {1}.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1>(string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Info form; the arguments fill {0}, {1} and {2} in this order.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Info form that forwards the provider for culture-specific formatting.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T>(IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Info form with a provider, forwarding to the provider params overload.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Info form with a provider; the array order matches the placeholders.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Info form carrying an exception alongside the formatted message.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T>(Exception exc, string format, T arg0);

        /// <summary>
        /// Two-argument Info form with an exception; the exception stays outside the format array.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Info form with an exception, forwarding to the exception params overload.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Info form taking an exception and a provider, in that order.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Info form with exception and provider passed through unchanged.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Info form with exception and provider, wrapping three arguments.
        /// </summary>
        [StringFormatMethod("format")]
        void InfoFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Warn form; a null arg0 becomes a one-element array rather than a null
        /// params array.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T>(string format, T arg0);

        /// <summary>
        /// Two-argument Warn form; arg0 and arg1 fill {0} and {1}.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1>(string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Warn form; the arguments fill {0}, {1} and {2} in this order.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Warn form that forwards the provider for culture-specific formatting.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T>(IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Warn form with a provider, forwarding to the provider params overload.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Warn form with a provider; the array order matches the placeholders.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Warn form carrying an exception alongside the message.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T>(Exception exc, string format, T arg0);

        /// <summary>
        /// Two-argument Warn form with an exception; the exception is not formatted into the text.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Warn form with an exception, forwarding to the exception params overload.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Warn form taking an exception and a provider, in that order.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Warn form with exception and provider passed through.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Warn form with exception and provider, wrapping three arguments.
        /// </summary>
        [StringFormatMethod("format")]
        void WarnFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Error form; a null arg0 becomes a one-element array.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T>(string format, T arg0);

        /// <summary>
        /// Two-argument Error form; arg0 and arg1 fill {0} and {1}.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1>(string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Error form; the arguments fill {0}, {1} and {2} in this order.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Error form that forwards the provider for culture-specific formatting.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T>(IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Error form with a provider, forwarding to the provider params overload.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Error form with a provider; the array order matches the placeholders.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Error form carrying an exception alongside the message.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T>(Exception exc, string format, T arg0);

        /// <summary>
        /// Two-argument Error form with an exception kept outside the format array.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Error form with an exception, forwarding to the exception params
        /// overload.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Error form taking an exception and a provider, in that order.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Error form with exception and provider passed through.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Error form with exception and provider, wrapping three arguments.
        /// </summary>
        [StringFormatMethod("format")]
        void ErrorFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Fatal form; a null arg0 becomes a one-element array.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T>(string format, T arg0);

        /// <summary>
        /// Two-argument Fatal form; arg0 and arg1 fill {0} and {1}.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1>(string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Fatal form; the arguments fill {0}, {1} and {2} in this order.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Fatal form that forwards the provider for culture-specific formatting.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T>(IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Fatal form with a provider, forwarding to the provider params overload.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Fatal form with a provider; the array order matches the placeholders.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Fatal form carrying an exception alongside the message.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T>(Exception exc, string format, T arg0);

        /// <summary>
        /// Two-argument Fatal form with an exception kept outside the format array.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Fatal form with an exception, forwarding to the exception params
        /// overload.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2);

        /// <summary>
        /// One-argument Fatal form taking an exception and a provider, in that order.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0);

        /// <summary>
        /// Two-argument Fatal form with exception and provider passed through.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1);

        /// <summary>
        /// Three-argument Fatal form with exception and provider, wrapping three arguments.
        /// </summary>
        [StringFormatMethod("format")]
        void FatalFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2);

        #endregion
    }
#pragma warning restore CA2254 // Template should be a static expression
}

/*
 * Every write goes through one shared logger named "Tracer" at Trace level, with an optional
 * exception. The format overloads build the message text before the call. Overloads that take an
 * IFormatProvider use it for culture-specific formatting. The generic overloads take one to three
 * typed arguments instead of a params array.
 */
using System;

namespace Dalledor.Diagnostics.Logs
{
	internal sealed class TracerImpl : ITracer
	{
		public void Write(object message)
		{
			// The message object goes to the logger as is, without formatting here.
			Logger.Log(Level.Trace, message, null);
		}

		public void Write(object message, Exception exc)
		{
			Logger.Log(Level.Trace, message, exc);
		}

		[StringFormatMethod("format")]
		public void WriteFormat(string format, params object[] args)
		{
			// The text is built before Logger.Log runs, so formatting costs time even if Trace
			// output is filtered later. A format string that references a missing argument throws
			// FormatException here, and nothing is logged.
			Logger.Log(Level.Trace, string.Format(format, args), null);
		}

		[StringFormatMethod("format")]
		public void WriteFormat(Exception exc, string format, params object[] args)
		{
			Logger.Log(Level.Trace, string.Format(format, args), exc);
		}

		[StringFormatMethod("format")]
		public void WriteFormat(IFormatProvider provider, string format, params object[] args)
		{
			// The provider controls culture-dependent output, such as decimal separators, in every
			// placeholder.
			Logger.Log(Level.Trace, string.Format(provider, format, args), null);
		}

		[StringFormatMethod("format")]
		public void WriteFormat(Exception exc, IFormatProvider provider, string format, params object[] args)
		{
			Logger.Log(Level.Trace, string.Format(provider, format, args), exc);
		}

		public void WriteFormat<T>(string format, T arg0)
		{
			// The typed argument is boxed when it is passed to string.Format, so the generic
			// overloads still allocate for value types.
			Logger.Log(Level.Trace, string.Format(format, arg0), null);
		}

		public void WriteFormat<T0, T1>(string format, T0 arg0, T1 arg1)
		{
			Logger.Log(Level.Trace, string.Format(format, arg0, arg1), null);
		}

		public void WriteFormat<T0, T1, T2>(string format, T0 arg0, T1 arg1, T2 arg2)
		{
			Logger.Log(Level.Trace, string.Format(format, arg0, arg1, arg2), null);
		}

		public void WriteFormat<T>(Exception exc, string format, T arg0)
		{
			Logger.Log(Level.Trace, string.Format(format, arg0), exc);
		}

		public void WriteFormat<T0, T1>(Exception exc, string format, T0 arg0, T1 arg1)
		{
			Logger.Log(Level.Trace, string.Format(format, arg0, arg1), exc);
		}

		public void WriteFormat<T0, T1, T2>(Exception exc, string format, T0 arg0, T1 arg1, T2 arg2)
		{
			Logger.Log(Level.Trace, string.Format(format, arg0, arg1, arg2), exc);
		}

		public void WriteFormat<T>(IFormatProvider provider, string format, T arg0)
		{
			Logger.Log(Level.Trace, string.Format(provider, format, arg0), null);
		}

		public void WriteFormat<T0, T1>(IFormatProvider provider, string format, T0 arg0, T1 arg1)
		{
			Logger.Log(Level.Trace, string.Format(provider, format, arg0, arg1), null);
		}

		public void WriteFormat<T0, T1, T2>(IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
		{
			Logger.Log(Level.Trace, string.Format(provider, format, arg0, arg1, arg2), null);
		}

		public void WriteFormat<T>(Exception exc, IFormatProvider provider, string format, T arg0)
		{
			Logger.Log(Level.Trace, string.Format(provider, format, arg0), exc);
		}

		public void WriteFormat<T0, T1>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1)
		{
			Logger.Log(Level.Trace, string.Format(provider, format, arg0, arg1), exc);
		}

		public void WriteFormat<T0, T1, T2>(Exception exc, IFormatProvider provider, string format, T0 arg0, T1 arg1, T2 arg2)
		{
			Logger.Log(Level.Trace, string.Format(provider, format, arg0, arg1, arg2), exc);
		}

		/// <summary>
		/// This is created once when the type is first used and shared by every TracerImpl
		/// instance.
		/// </summary>
		private static readonly ILogger Logger = LogManager.GetRepository().GetLogger("Tracer");
	}
}

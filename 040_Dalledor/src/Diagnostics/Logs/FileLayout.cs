/*
 * Renders one event as a single record: timestamp, level display name, the logger name when
 * enabled, the message, and then the exception chain. Each exception shows its full type name and
 * message, optionally its stack trace, and optionally its inner exceptions in turn. The record
 * always ends with a newline.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Dalledor.Diagnostics.Logs
{
	public sealed class FileLayout : Layout
	{
		public FileLayout()
		{
			StackTraceEnable = true;
			LoggerNameEnable = false;
			InnerExceptionsEnable = true;
		}

		/// <summary>
		/// Because this is always false, Format always writes the exception chain when one is
		/// present.
		/// </summary>
		public override bool IgnoreException => false;

		public bool StackTraceEnable { get; set; }

		public bool LoggerNameEnable { get; set; }

		public bool InnerExceptionsEnable { get; set; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override void Format(RenderStringWriter writer, LogEvent logEvent)
		{
			// The record starts as "[dd.MM.yyyy HH:mm:ss.fff][LevelName]", formatted by the
			// writer.
			writer.Write("[{0:dd.MM.yyyy HH:mm:ss.fff}][{1}]", logEvent.Timestamp, logEvent.Level.DisplayName);
			if (LoggerNameEnable)
			{
				writer.Write(@"[{0}]", logEvent.LoggerName);
			}

			if (logEvent.Message != null)
			{
				writer.Write(@" - {0}", logEvent.Message);
			}

			if (!IgnoreException)
			{
				FormatException(writer, logEvent.Exception);
			}
			writer.WriteLine();
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		private void FormatException(TextWriter writer, Exception exc)
		{
			while (exc != null)
			{
				// CRLF pairs become dots so the message stays on one line. A bare LF is left
				// untouched.
				string message = exc.Message.Replace("\r\n", ".");
				writer.Write(@" [{0}:'{1}']", exc.GetType().FullName, message);

				// The stack trace starts on a new line after a colon, and a dot follows it.
				if (StackTraceEnable && exc.StackTrace != null)
				{
					writer.WriteLine(":");
					writer.Write(exc.StackTrace);
				}

				writer.Write(".");

				// Walking InnerException continues until the chain ends. Each inner exception
				// begins on a new line with "Inner exception:".
				if (InnerExceptionsEnable)
				{
					exc = exc.InnerException;

					if (exc != null)
					{
						writer.WriteLine();
						writer.Write(@"Inner exception:");
					}
				}
				else
				{
					break;
				}
			}
		}
	}
}

/*
 * Writes each log event as a Windows event log entry, mapping its level to an entry type and
 * building the text from the logger name, the message and the exception chain. The Appender base
 * calls Append, and OnClose disposes the EventLog only when this appender created it from a log
 * name.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace Dalledor.Diagnostics.Logs
{
    public sealed class EventLogAppender : Appender
    {
        /// <summary>
        /// Set only by the log-name constructor, so OnClose knows whether this appender owns the
        /// EventLog.
        /// </summary>
        private readonly bool _ownsLogInstance;

        public EventLogAppender(EventLog eventLog)
        {
            Verify.Argument.IsNotNull(eventLog, "eventLog");

            EventLog = eventLog;
        }

        public EventLogAppender(string logName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(logName, "logName");

            // The same name serves as both the log and the source that entries are written under.
            EventLog = new EventLog { Log = logName, Source = logName };
            _ownsLogInstance = true;
        }

        public EventLog EventLog { get; }

        /// <summary>
        /// Fatal and Error map to Error, Warn maps to Warning, and Info, Debug or any other level
        /// maps to Information.
        /// </summary>
        private static EventLogEntryType GetEntryType(Level level)
        {
            if (level == Level.Fatal)
                return EventLogEntryType.Error;

            if (level == Level.Error)
                return EventLogEntryType.Error;

            if (level == Level.Info)
                return EventLogEntryType.Information;

            if (level == Level.Debug)
                return EventLogEntryType.Information;

            if (level == Level.Warn)
                return EventLogEntryType.Warning;

            return EventLogEntryType.Information;
        }

        private static string GetMessage(LogEvent evt)
        {
            var sb = new StringBuilder();

            var loggerName = evt.LoggerName;
            // A null or blank logger name is shown as "Default".
            if (string.IsNullOrWhiteSpace(loggerName))
                loggerName = "Default";

            sb.Append("Event source: ");
            sb.Append(loggerName);
            sb.AppendLine();

            var message = evt.Message;

            if (message == null)
            {
                sb.AppendLine("<no message>");
            }
            else
            {
                string messageString = null;

                // The message object's ToString can throw; a placeholder is written instead, so
                // the entry is still logged.
                try
                {
                    messageString = message.ToString();
                }
                catch
                {
                    messageString = "<failed to retrieve message>";
                }

                sb.AppendLine(messageString);
            }

            if (evt.Exception != null)
            {
                sb.AppendLine();

                var exception = evt.Exception;
                // Walks the inner-exception chain from the outermost exception inward, writing
                // each exception's type name, message and stack trace.
                while (exception != null)
                {
                    sb.AppendLine();
                    sb.AppendLine(exception.GetType().Name);
                    sb.AppendLine(exception.Message);
                    sb.AppendLine("Stack trace:");
                    sb.AppendLine(exception.StackTrace);

                    exception = exception.InnerException;
                }
            }

            return sb.ToString();
        }

        protected override void Append(LogEvent logEvent)
        {
            try
            {
                // Win32, security and argument failures, such as a missing source or no write
                // permission, are swallowed so logging never throws into the caller.
                EventLog.WriteEntry(
                    GetMessage(logEvent),
                    GetEntryType(logEvent.Level),
                    0, 0, null);
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
            catch (System.Security.SecurityException)
            {
            }
            catch (ArgumentException)
            {
            }
        }

        protected override void OnClose()
        {
            // An EventLog supplied by the caller is left open for the caller to manage.
            if (_ownsLogInstance)
            {
                EventLog.Dispose();
            }

            base.OnClose();
        }
    }
}

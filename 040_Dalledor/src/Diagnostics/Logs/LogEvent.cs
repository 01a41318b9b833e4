using System;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Объект, представляющий событие, сгенерированное при запуске метода логгером.
    /// </summary>
    [Serializable]
    public sealed class LogEvent
    {
        /// <summary>
        /// Уровень сообщения из класса <see cref="Log"/>.
        /// </summary>
        public readonly Level Level;

        public readonly object Message;

        /// <summary>
        /// Исключение, с которым происходит событие.
        /// </summary>
        public readonly Exception Exception;

        public readonly DateTimeOffset Timestamp;

        /// <summary>
        /// Указывает, к какому классу привязано событие.
        /// </summary>
        public readonly string LoggerName;

        public LogEvent(Level level, object message, Exception exc, DateTimeOffset timestamp, string loggerName)
        {
            // Every event must name its logger; the repository routes events by this name.
            Verify.Argument.IsNeitherNullNorWhitespace(loggerName, nameof(loggerName));

            Level = level;
            Message = message;
            Exception = exc;
            Timestamp = timestamp;
            LoggerName = loggerName;
        }

        /// <summary>
        /// Stamps the event with the local time at creation.
        /// </summary>
        public LogEvent(Level level, object message, Exception exc, string loggerName)
            : this(level, message, exc, DateTimeOffset.Now, loggerName)
        {
        }

        public override string ToString()
        {
            // The "null" text keeps layouts from failing on a missing message.
            return Message?.ToString() ?? "null";
        }
    }
}

/*
 * Writes each event to the console as a single line in a color chosen by its level. The fixed
 * format is timestamp, level in brackets, and message, with the exception type name and message
 * appended when an exception is present; Layout is not used. The previous foreground color is
 * restored after each line, even if writing throws.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Diagnostics.Logs
{
    public sealed class ConsoleAppender : Appender
    {
        public ConsoleAppender()
            : base(string.Empty)
        {
            // The constructor body runs after the property initializer, so the default color ends
            // up White, not Gray.
            this.DefaultColor = ConsoleColor.White;
        }

        protected override void Append([NotNull] LogEvent logEvent)
        {
            // A ref struct cannot implement IDisposable. The using statement still works because
            // it binds to the struct's public Dispose method by pattern.
            using (var context = new ConsoleForegroundColorContext(GetColor(logEvent.Level)))
            {
	            if (logEvent.Exception == null)
	            {
		            Console.WriteLine(@"{0}[{1}] {2}", logEvent.Timestamp, logEvent.Level, logEvent.Message);
	            }
	            else
	            {
		            // An event carrying an exception prints, for example, "...[Error] msg
		            // [IOException:'Disk full']." using the exception's short type name.
		            Console.WriteLine(@"{0}[{1}] {2} [{3}:'{4}'].", logEvent.Timestamp, logEvent.Level, logEvent.Message,
									  logEvent.Exception.GetType().Name, logEvent.Exception.Message);
	            }
            }
        }

        private ConsoleColor GetColor(Level level)
        {
            ConsoleColor color;
            // Any level missing from _colors falls back to DefaultColor.
            return !_colors.TryGetValue(level, out color) ? DefaultColor : color;
        }

        /// <summary>
        /// This table is shared by all instances and is only read after construction.
        /// </summary>
        private static readonly Dictionary<Level, ConsoleColor> _colors = new Dictionary<Level, ConsoleColor>
        {
            { Level.Debug, ConsoleColor.Cyan },
            { Level.Warn, ConsoleColor.Yellow },
            { Level.Error, ConsoleColor.Red },
            { Level.Fatal, ConsoleColor.Magenta },
            { Level.Trace, ConsoleColor.DarkGreen },
        };

        #region [.properties.]

        public ConsoleColor DefaultColor { get; set; } = ConsoleColor.Gray;

        #endregion .properties

        private readonly ref struct ConsoleForegroundColorContext
        {
            public ConsoleForegroundColorContext(ConsoleColor color)
            {
                // The current color is captured before it is replaced, so Dispose can put it back.
                OldColor = Console.ForegroundColor;
                Console.ForegroundColor = color;
            }

            public ConsoleColor OldColor { get; }

            public void Dispose()
            {
                Console.ForegroundColor = OldColor;
            }
        }
    }
}

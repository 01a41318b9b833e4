using System.IO;

namespace Dalledor.Diagnostics.Logs
{
    public abstract class Layout : ILayout
    {
        /// <summary>
        /// When this is <c>true</c> the formatted exception will be
        /// ignored otherwise it is appended to the text.
        /// </summary>
        /// <value>
        /// The omit exception.
        /// </value>
        public virtual bool IgnoreException
        {
            // Always true here; subclasses override this to have the exception appended.
            get { return true; }
        }

        public string Header { get; set; }

        public string Footer { get; set; }

        public abstract void Format(RenderStringWriter writer, LogEvent logEvent);

        /// <summary>
        /// Writes "[level] - message" and a newline. It uses Level.ToString and LogEvent.ToString,
        /// so a null message prints "null".
        /// </summary>
        public void Format(TextWriter writer, LogEvent logEvent)
        {
            writer.Write("[{0}] - {1}", logEvent.Level, logEvent);
            writer.WriteLine();
        }
    }
}

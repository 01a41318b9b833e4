/*
 * Renders only the event's message, without level, timestamp or exception text.
 */
namespace Dalledor.Diagnostics.Logs
{
    public class SimpleLayout : Layout
    {
        public override void Format(RenderStringWriter writer, LogEvent logEvent)
        {
            writer.Write(logEvent.Message);
        }
    }
}

/*
 * Admits as Neutral only the events whose logger name begins with LoggerName; a null or empty
 * LoggerName denies every event.
 */
namespace Dalledor.Diagnostics.Logs
{
    public sealed class LoggerMatchFilter : BaseFilter
    {
        public LoggerMatchFilter(string loggerName)
        {
            LoggerName = loggerName;
        }

        public string LoggerName { get; }

        public override FilterResult Filter(LogEvent logEvent)
        {
            // from Log4j docs:
            // http://logging.apache.org/log4j/companions/extras/apidocs/org/apache/log4j/varia/LoggerMatchFilter.html

            if (!string.IsNullOrEmpty(LoggerName) && logEvent.LoggerName.StartsWith(LoggerName))
                return FilterResult.Neutral;

            // LoggerName "Dalledor" admits "Dalledor.Diagnostics" and also "DalledorX", since only
            // a prefix is compared.
            return FilterResult.Deny;
        }
    }
}

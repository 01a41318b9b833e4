/*
 * Passes an event onward as Neutral only when its level lies within the inclusive range MinLevel
 * to MaxLevel, and denies every other event.
 */
namespace Dalledor.Diagnostics.Logs
{
    public sealed class LevelRangeFilter : BaseFilter
    {
        public LevelRangeFilter(Level minLevel, Level maxLevel)
        {
            Verify.Argument.IsNotNull(minLevel, nameof(minLevel));
            Verify.Argument.IsNotNull(maxLevel, nameof(maxLevel));
            // The range must not be inverted; equal bounds are accepted and admit a single level.
            Verify.Argument.IsTrue(maxLevel >= minLevel, nameof(maxLevel), "maxLevel must be lesser than minLevel");

            MinLevel = minLevel;
            MaxLevel = maxLevel;
        }

        public Level MinLevel { get; }

        public Level MaxLevel { get; }

        public override FilterResult Filter(LogEvent logEvent)
        {
            // from Log4j docs:
            // http://logging.apache.org/log4j/companions/extras/apidocs/org/apache/log4j/varia/LevelRangeFilter.html

            if (MinLevel <= logEvent.Level && logEvent.Level <= MaxLevel)
                return FilterResult.Neutral;

            // With a range of Info to Warn (8192 to 12288), a Debug event (4096) falls below the
            // range and ends here.
            return FilterResult.Deny;
        }
    }
}

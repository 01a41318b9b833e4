namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Level match to filter Log items.
/// </summary>
public sealed class LevelMatchFilter : BaseFilter 
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LevelMatchFilter"/> class.
    /// </summary>
    /// <param name="matchLevel">Level to match.</param>
    public LevelMatchFilter(Level matchLevel)
    {
        // A null level is rejected here, so MatchLevel is never null.
        Verify.Argument.IsNotNull(matchLevel, nameof(matchLevel));

        MatchLevel = matchLevel;
    }

    /// <summary>
    /// Overrides Filter to filter items by specified level.
    /// </summary>
    /// <param name="logEvent">Current log event.</param>
    /// <returns>Filter result - Denied if the level doesn't match, otherwise neutral.</returns>
    public override FilterResult Filter(LogEvent logEvent)
    {        
        // Only events of exactly this level pass. Events of every other level are denied.
        if (logEvent.Level != MatchLevel)
        {
            return FilterResult.Deny;
        }

        // A match gives Neutral, not Allow, so later filters still decide.
        return FilterResult.Neutral;
    }

    /// <summary>Gets filter's match level.</summary>
    public Level MatchLevel { get; }
}

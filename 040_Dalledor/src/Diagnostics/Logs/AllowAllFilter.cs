namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Allow all filter to filter Log items.
/// </summary>
public sealed class AllowAllFilter : BaseFilter 
{
    /// <summary>
    /// Overrides Filter to return allowed.
    /// </summary>
    /// <param name="logEvent">Current log event.</param>
    /// <returns>Filter result - Allowed.</returns>
    public override FilterResult Filter(LogEvent logEvent)
    {
        // Accepts every event without looking at it.
        return FilterResult.Allow;
    }
}

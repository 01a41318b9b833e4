namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Deny all filter to filter Log items.
/// </summary>
public sealed class DenyAllFilter : BaseFilter 
{
    /// <summary>
    /// Overrides Filter to return denied.
    /// </summary>
    /// <param name="logEvent">Current log event.</param>
    /// <returns>Filter result - Denied.</returns>
    public override FilterResult Filter(LogEvent logEvent)
    {
        // Rejects every event without looking at it.
        return FilterResult.Deny;
    }
}

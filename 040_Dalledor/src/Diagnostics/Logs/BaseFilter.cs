namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Base class for Filters.
/// </summary>
public abstract class BaseFilter : IFilter
{
    /// <summary>
    /// Filter for LogEvents interface.
    /// </summary>
    /// <returns>Result of the filter.</returns>
    public abstract FilterResult Filter(LogEvent logEvent);

    /// <summary>
    /// Gets or sets next filter leaded from this one.
    /// </summary>
    public IFilter? Next { get; set; }
}

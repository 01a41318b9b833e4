using System;

namespace Dalledor.Diagnostics.Logs;

/// <summary>
/// Action filter to filter Log items.
/// </summary>
public sealed class ActionFilter : BaseFilter
{
    /// <summary>
    /// Decides the result for every event. It is never null after construction.
    /// </summary>
    private readonly Func<LogEvent, FilterResult> _func;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ActionFilter"/> class.
    /// </summary>
    public ActionFilter(Func<LogEvent, FilterResult> func)
    {
        // The delegate is checked once here, so Filter calls it without a test.
        Verify.Argument.IsNotNull(func, nameof(func));

        _func = func;
    }

    /// <summary>
    /// Overrides Filter to call delegate if specified.
    /// </summary>
    /// <param name="logEvent">Current logEvent.</param>
    /// <returns>Filter result.</returns>
    public override FilterResult Filter(LogEvent logEvent)
    {
        // Exceptions thrown by the delegate are passed on to the caller.
        return _func(logEvent);
    }
}

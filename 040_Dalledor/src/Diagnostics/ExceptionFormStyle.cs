namespace Dalledor.Diagnostics;

/// <summary>
/// Represents an exception form style.
/// </summary>
public enum ExceptionFormStyle
{
    /// <summary>
    /// Ordered by severity. Information is zero and the default.
    /// </summary>
    Information,
    Warning,
    Error,
}

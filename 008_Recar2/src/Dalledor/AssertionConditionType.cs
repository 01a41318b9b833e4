namespace Dalledor;

/// <summary>
///     Contains the conditions that an asserted value can be checked against.
/// </summary>
internal enum AssertionConditionType
{
    /// <summary>
    ///     Indicates that the marked value should be true
    /// </summary>
    IS_TRUE,

    /// <summary>
    ///     Indicates that the marked value should be false
    /// </summary>
    IS_FALSE,

    /// <summary>
    ///     Indicates that the marked value should be null
    /// </summary>
    IS_NULL,

    /// <summary>
    ///     Indicates that the marked value should be not null
    /// </summary>
    IS_NOT_NULL
}

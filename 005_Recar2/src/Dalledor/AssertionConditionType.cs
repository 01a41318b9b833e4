#pragma warning disable 1591

namespace Dalledor
{
    /// <summary>
    /// Declared out of order: IS_TRUE is 0 and IS_FALSE is 1, so the numeric values, not the member
    /// order, define each condition.
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>Indicates that the coditional parameter should be null.</summary>
        IS_NULL = 2,

        /// <summary>Indicates that the coditional parameter should be non-null.</summary>
        IS_NOT_NULL = 3,

        /// <summary>Indicates that the coditional parameter should be true.</summary>
        IS_TRUE = 0,

        /// <summary>Indicates that the coditional parameter should be false.</summary>
        IS_FALSE = 1,
    }
}

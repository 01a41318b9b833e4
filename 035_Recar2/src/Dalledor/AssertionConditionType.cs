/*
 * Enumerates four assertion conditions, fixing their numeric values at zero through three.
 */
namespace Dalledor
{
    internal enum AssertionConditionType
    {
        IS_TRUE = 0,

        IS_FALSE = 1,

        IS_NULL = 2,

        IS_NOT_NULL = 3,
    }
}

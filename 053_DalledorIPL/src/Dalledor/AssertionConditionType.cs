/*
 * Four condition kinds an assertion may check: true, false, null or not null.
 */
namespace Dalledor
{
    internal enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }
}

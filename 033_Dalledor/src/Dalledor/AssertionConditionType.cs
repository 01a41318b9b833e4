/*
 * Four assertion conditions, numbered 0 to 3: true, false, null and not-null.
 */
namespace Dalledor;

internal enum AssertionConditionType
{
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3
}

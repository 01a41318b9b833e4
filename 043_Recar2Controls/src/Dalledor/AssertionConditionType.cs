/*
 * Four assertion condition kinds, numbered 0 to 3, starting with IS_TRUE.
 */
namespace Dalledor
{
    internal enum AssertionConditionType
    {
        IS_TRUE,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL
    }
}

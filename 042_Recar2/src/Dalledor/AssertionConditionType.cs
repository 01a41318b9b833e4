namespace Dalledor
{
    /// <summary>
    /// Special annotation to provide the Resharper's code analysis which will help solve an 'unused function result' issue 
    /// Specify which condition is checked
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>
        /// Condition an assertion method checks on its argument, for code analysis.
        /// </summary>
        IS_TRUE,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL
    }
}

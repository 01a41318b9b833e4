/*
 * Lists the two operators, And and Or, for joining conditions.
 */
namespace CarControl.DataStorage
{
    public enum LogicalOperatorType
    {
        And,
        Or
    }
}

using System;

namespace Dalledor;

/// <summary>
/// Indicates what kind of assertion performed
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
internal sealed class AssertionConditionAttribute : Attribute
{
    /// <summary>
    /// Only parameters can carry this, and the condition type is fixed once constructed.
    /// </summary>
    public AssertionConditionAttribute(AssertionConditionType conditionType)
    {
        ConditionType = conditionType;
    }
    
    public AssertionConditionType ConditionType { get; }
}

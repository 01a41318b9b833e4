using System;

// ReSharper disable once CheckNamespace
namespace Dalledor;

/// <summary>
/// Indicates that marked method asserts something via <see cref="AssertionConditionAttribute"/>
/// </summary>
/// <example><code>
/// [AssertionMethod]
/// [ContractAnnotation("condition: false => terminate")]
/// public static void Assert(bool condition)
/// {
///   if (!condition) Environment.Exit(1);
/// }
/// </code></example>
[AttributeUsage(AttributeTargets.Method)]
internal sealed class AssertionMethodAttribute : Attribute
{
}

using System;

namespace Dalledor;

/// <summary>
/// Indicates that the string is supposed to contain a regular expression pattern.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
internal sealed class RegexPatternAttribute : Attribute
{
}

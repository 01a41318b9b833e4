using System;

namespace Dalledor;

/// <summary>
/// <para>Indicates that IEnumerable passed as a parameter is not enumerated and thus has no effect on usage analysis.</para>
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
internal sealed class NoEnumerationAttribute : Attribute
{
}

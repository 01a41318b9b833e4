using System;

// ReSharper disable once CheckNamespace
namespace Dalledor;

/// <summary>
/// Marker with no members, and it may be placed only on methods.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
internal sealed class RazorHelperCommonAttribute : Attribute
{
}

using System;

// ReSharper disable once CheckNamespace
namespace Dalledor;

/// <summary>
/// Razor attribute. View and Pagemodel helper methods are indicated with this attribute with the specified target parameter
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
internal sealed class RazorWriteLiteralMethodAttribute : Attribute
{
}

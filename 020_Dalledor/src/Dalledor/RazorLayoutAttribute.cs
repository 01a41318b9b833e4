using System;

// ReSharper disable once CheckNamespace
namespace Dalledor;
/// <summary>
/// Razor attribute. Indicates property is used as layout host
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
internal sealed class RazorLayoutAttribute : Attribute
{
}

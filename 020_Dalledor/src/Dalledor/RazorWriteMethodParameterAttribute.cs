using System;

// ReSharper disable once CheckNamespace
namespace Dalledor;
/// <summary>
/// Razor attribute. Indicates parameter used for output of methods marked with <see cref="RazorWriteMethodAttribute"/> or <see cref="RazorWriteLiteralMethodAttribute"/>
/// </summary>
[AttributeUsage(AttributeTargets.Parameter)]
internal sealed class RazorWriteMethodParameterAttribute : Attribute
{
}

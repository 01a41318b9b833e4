using System;

// ReSharper disable once CheckNamespace
namespace Dalledor;
/// <summary>
/// Razor attribute. Indicates helper method in PageModel or ASP.NET MVC view
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
internal sealed class RazorWriteMethodAttribute : Attribute
{
}

using System;

// ReSharper disable once CheckNamespace
namespace Dalledor;
/// <summary>
/// Razor attribute. Indicates that namespace is imported on view or / and PageModel in ASP.NET MVC applications
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal sealed class RazorImportNamespaceAttribute : Attribute
{
    /// <summary>
    /// Assembly-level and repeatable, so each namespace is given by its own instance.
    /// </summary>
    public RazorImportNamespaceAttribute([NotNull] string name)
    {
        Name = name;
    }
    
    [NotNull] public string Name { get; }
}

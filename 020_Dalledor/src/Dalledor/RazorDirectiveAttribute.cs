using System;

namespace Dalledor;

/// <summary>
/// Razor attribute. Indicates that directive is imported on view in ASP.NET MVC applications
/// </summary>
[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal sealed class RazorDirectiveAttribute : Attribute
{
    /// <summary>
    /// Repeatable at assembly level, and each instance holds one directive string.
    /// </summary>
    public RazorDirectiveAttribute([NotNull] string directive)
    {
        Directive = directive;
    }
    
    [NotNull] public string Directive { get; }
}

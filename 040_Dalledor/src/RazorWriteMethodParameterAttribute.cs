using System;

namespace Dalledor
{
    /// <summary>
    /// Identifies parameter that must be bypassed to output despite any conversion
    /// or conversion-like logic, i.e. exactly as it appears in razor source template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class RazorWriteMethodParameterAttribute : Attribute
    {
    }
}

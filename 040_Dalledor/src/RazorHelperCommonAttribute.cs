using System;

namespace Dalledor
{
    /// <summary>
    /// Indentifies method as a common helper method for all pages, that might use instance,
    /// and all must return TResult/Task&lt;TResult&gt;, where T
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class RazorHelperCommonAttribute : Attribute
    {
    }
}

/*
 * Assembly-level attribute that may be applied many times; each instance holds one directive
 * string given to its constructor and exposed as Directive.
 */
using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS1591

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class RazorDirectiveAttribute : Attribute
    {
        public RazorDirectiveAttribute([NotNull] string directive)
        {
            Directive = directive;
        }

        /// <seealso href="https://docs.microsoft.com/en-us/aspnet/core/mvc/views/razor#directives"/>
        [NotNull]
        public string Directive { get; }
    }
}

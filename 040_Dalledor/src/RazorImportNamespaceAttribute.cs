/*
 * Assembly-level attribute that may be applied many times, each instance carrying one namespace
 * name exposed through Name.
 */
using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS1591

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class RazorImportNamespaceAttribute : Attribute
    {
        public RazorImportNamespaceAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; }
    }
}

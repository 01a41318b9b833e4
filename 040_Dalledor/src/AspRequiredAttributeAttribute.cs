using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable CS1591

namespace Dalledor
{
    /// <summary>
    /// Marks property as required to register in compiler output.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal sealed class AspRequiredAttributeAttribute : Attribute
    {
        /// <summary>
        /// Repeat the attribute once for every attribute name that must be registered.
        /// </summary>
        public AspRequiredAttributeAttribute([NotNull] string attribute)
        {
            Attribute = attribute;
        }

        /// <summary>
        /// Attribute name.
        /// </summary>
        [NotNull]
        public string Attribute { get; }
    }
}

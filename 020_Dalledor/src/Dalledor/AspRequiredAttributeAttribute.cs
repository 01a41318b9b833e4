/*
 * Class attribute that may be applied several times, each holding one attribute name string stored
 * as given and exposed read-only.
 */
using System;

namespace Dalledor;

// ReSharper disable once InconsistentNaming
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
internal sealed class AspRequiredAttributeAttribute : Attribute
{
    public AspRequiredAttributeAttribute([NotNull] string attribute)
    {
        Attribute = attribute;
    }

    [NotNull] public string Attribute { get; }
}

/*
 * Property-only marker attribute with no data; only its presence carries meaning.
 */
using System;

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class AspMethodPropertyAttribute : Attribute
    {
    }
}

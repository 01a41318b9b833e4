/*
 * Data-less marker attribute for methods and properties, distinct from AspDataFieldAttribute.
 */
using System;

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    internal sealed class AspDataFieldsAttribute : Attribute
    {
    }
}

/*
 * Data-less marker attribute for methods and properties; only its presence matters.
 */
using System;

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    internal sealed class AspDataFieldAttribute : Attribute
    {
    }
}

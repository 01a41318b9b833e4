/*
 * Three marker attributes without data, one for classes and two for properties; each is recognized
 * by its type alone.
 */
using System;

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class XamlItemsControlAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class XamlItemBindingOfItemsControlAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class XamlItemStyleOfItemsControlAttribute : Attribute
    {
    }
}

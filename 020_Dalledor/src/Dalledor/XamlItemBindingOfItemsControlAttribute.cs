/*
 * Marker attribute that carries no data and is allowed only on properties.
 */
using System;

namespace Dalledor;

[AttributeUsage(AttributeTargets.Property)]
internal sealed class XamlItemBindingOfItemsControlAttribute : Attribute
{
}

/*
 * Marker attribute that carries no data and is allowed only on classes.
 */
using System;

namespace Dalledor;

[AttributeUsage(AttributeTargets.Class)]
internal sealed class XamlItemsControlAttribute : Attribute
{
}

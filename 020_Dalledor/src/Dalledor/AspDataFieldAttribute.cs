/*
 * Marker attribute with no data, allowed on properties and methods.
 */
using System;

namespace Dalledor;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
internal sealed class AspDataFieldAttribute : Attribute
{
}

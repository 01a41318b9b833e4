/*
 * Marker attribute that carries no data and is allowed only on methods.
 */
using System;

namespace Dalledor;

[AttributeUsage(AttributeTargets.Method)]
internal sealed class LinqTunnelAttribute : Attribute
{
}

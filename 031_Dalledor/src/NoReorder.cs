/*
 * Marker attribute for any target, emitted only under its conditional compilation symbol.
 */
using System;
using System.Diagnostics;
 
namespace Dalledor
{
    [AttributeUsage(AttributeTargets.All)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    internal sealed class NoReorder : Attribute { }
}

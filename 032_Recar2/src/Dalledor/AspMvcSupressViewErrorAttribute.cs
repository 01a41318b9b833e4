/*
 * Marker for methods and classes, applied only when JETBRAINS_ANNOTATIONS is defined.
 */
using System;
using System.Diagnostics;

namespace Dalledor
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    internal sealed class AspMvcSupressViewErrorAttribute : Attribute { }
}

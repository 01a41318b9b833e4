/*
 * Declares two member-less marker attributes. Because each is marked Conditional, uses of them are
 * compiled in only when JETBRAINS_ANNOTATIONS is defined.
 */
using System;
using System.Diagnostics;

namespace Dalledor
{
    [Conditional("JETBRAINS_ANNOTATIONS")]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    sealed class AspMvcSupressViewErrorAttribute : Attribute
    { }

    [AttributeUsage(AttributeTargets.All)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    internal sealed class NoReorder : Attribute
    { }
}

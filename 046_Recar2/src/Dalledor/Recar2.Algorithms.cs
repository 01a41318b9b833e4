using System;
using System.Diagnostics;


namespace Dalledor
{
    /// <summary>
    ///   Supresses the "Razor view error" inspection warnings in the JavaScript ReSharper plugin For any ASP.NET MVC project, the JavaScript plugin reports an error on Razor functions. For such projects it’s recommended to mark the method return values with the AspMvcSupressViewError attribute. ReSharper treats Razor functions as if they were the marked methods and restores the inspection coloring.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    internal sealed class AspMvcSupressViewErrorAttribute : Attribute {}


    /// <summary>
    ///   Prevents the Member Reordering feature from tossing members of the marked class.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [Conditional("JETBRAINS_ANNOTATIONS")]
    internal sealed class NoReorder : Attribute {}

}

namespace System.Runtime.CompilerServices
{
    using System;

    /// <summary>
    /// Generator use.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
        // Generator use.
    }
}

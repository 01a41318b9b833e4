using System;

namespace Native {
    /// <summary>
    /// This attribute indicates that the decorated member is optional and should not throw exceptions if it is not found.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    internal sealed class OptionalImportAttribute : Attribute { }
}

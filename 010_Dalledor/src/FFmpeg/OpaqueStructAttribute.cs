using System;

namespace FFmpeg {
    /// <summary>
    /// This attribute is used to denote a structure that may not be manipulated
    /// in an unsafe context because its binary layout may change without warning.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct, Inherited = false, AllowMultiple = false)]
    internal sealed class OpaqueStructAttribute : Attribute { }
}

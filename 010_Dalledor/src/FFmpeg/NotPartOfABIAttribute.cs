using System;

namespace FFmpeg {
    /// <summary>
    /// This attribute is used to denote a member that is not part of the vendor's native ABI.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = false)]
    internal sealed class NotPartOfABIAttribute : Attribute { }
}

namespace System.Runtime.CompilerServices
{
    using System.ComponentModel;

    #pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    /// <summary>
    /// Generator use internal.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class IsExternalInit
    {
    }
    #pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}

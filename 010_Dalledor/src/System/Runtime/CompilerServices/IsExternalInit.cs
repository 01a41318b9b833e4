/*
 * Defines IsExternalInit, the type the C# compiler looks up by name to emit init-only setters.
 */
namespace System.Runtime.CompilerServices {
    using System.ComponentModel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal class IsExternalInit { }
}

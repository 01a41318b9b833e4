/*
 * Empty marker type the C# compiler requires in order to emit init-only setters and records.
 */
#nullable disable

namespace System.Runtime.CompilerServices;

[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
internal class IsExternalInit
{
}

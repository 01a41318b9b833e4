/*
 * Opaque struct marked NativeCppClass; Size = 16 reserves twice the 8 bytes of its one field.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct timespec
{
    /// <summary>
    /// This private long spans only the first 8 of the 16 bytes, and no member reads or writes it.
    /// </summary>
    private long data;
}

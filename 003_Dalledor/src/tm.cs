/*
 * Opaque struct marked NativeCppClass whose 36-byte size comes only from StructLayout, not from
 * its fields.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[System.Runtime.CompilerServices.UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 36)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tm
{
    /// <summary>
    /// This private int spans only the first 4 of the 36 bytes, and no member reads or writes it.
    /// </summary>
    private int data;
}

/*
 * Opaque 48-byte value marked NativeCppClass; Size = 48 covers far more than its one 8-byte field.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[System.Runtime.CompilerServices.NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct tagMSG
{
    private long data;
}

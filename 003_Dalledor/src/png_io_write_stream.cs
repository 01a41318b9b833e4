/*
 * Opaque 48-byte value marked NativeCppClass; StructLayout Size reserves 40 bytes beyond its
 * single private long.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[System.Runtime.CompilerServices.NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct png_io_write_stream
{
    private long data;
}

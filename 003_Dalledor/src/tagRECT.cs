/*
 * Opaque struct marked NativeCppClass whose declared Size of 16 bytes is far larger than its one
 * field.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[System.Runtime.CompilerServices.UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 16)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tagRECT
    {
        /// <summary>
        /// This private int fills only the first 4 of the 16 bytes, and no member reads or writes
        /// it.
        /// </summary>
        private int data;
    }

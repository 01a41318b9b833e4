/*
 * Opaque struct marked NativeCppClass whose Size of 56 bytes comes only from StructLayout.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[System.Runtime.CompilerServices.NativeCppClass]
[System.Runtime.CompilerServices.UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct tagTEXTMETRICA
    {
        /// <summary>
        /// This private int covers just 4 of the 56 bytes, and no member reads or writes it.
        /// </summary>
        private int data;
    }

/*
 * Opaque 24-byte struct with two nested type chains, PropertyUnion and VariantUnion, built the
 * same way: a 24-byte explicit-layout union that contains a 24-byte sequential data struct, which
 * in turn contains a 16-byte explicit value union.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[StructLayout(LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tagPROPVARIANT
    {
        /// <summary>
        /// The outer struct declares no field of its nested types, so its layout is just this
        /// private long and Size = 24.
        /// </summary>
        private long data;

    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct PropertyUnion
    {
        /// <summary>
        /// Explicit layout needs an offset on every field, so any member added here would overlap
        /// from byte 0.
        /// </summary>
        [FieldOffset(0)]
        private long data;

        [System.Runtime.CompilerServices.NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        internal struct PropertyData
        {
            private long data;

            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [System.Runtime.CompilerServices.NativeCppClass]
            internal struct PropertyValue
            {
                [FieldOffset(0)]
                private long data;
            }
        }
    }
    
    /// <summary>
    /// Same sizes and attributes as PropertyUnion at each nesting level.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct VariantUnion
    {
        [FieldOffset(0)]
        private long data;
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [System.Runtime.CompilerServices.NativeCppClass]
        internal struct VariantData
        {
            private long data;

            [System.Runtime.CompilerServices.NativeCppClass]
            [StructLayout(LayoutKind.Explicit, Size = 16)]
            internal struct VariantValue
            {
                [FieldOffset(0)]
                private long data;

            }
        }
    }

}

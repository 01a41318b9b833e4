/*
 * Opaque 24-byte struct holding two nested type chains, ValueUnion and AlternateUnion, built the
 * same way. Each is a 24-byte explicit-layout union that contains a 24-byte sequential data
 * struct, which contains a 16-byte explicit content union, which in turn holds a 16-byte record.
 * No field of any nested type is declared, so each type is only one private long plus the size its
 * StructLayout gives it.
 */
using System.Runtime.InteropServices;

// Warnings in generated code

#pragma warning disable 169
#pragma warning disable 649
#pragma warning disable 1591

[StructLayout(LayoutKind.Sequential, Size = 24)]
[System.Runtime.CompilerServices.NativeCppClass]
internal struct tagVARIANT
    {
        private long data;

    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct ValueUnion
    {
        /// <summary>
        /// Explicit layout requires an offset on every field, so any member added here would also
        /// start at byte 0 and overlap this one.
        /// </summary>
        [FieldOffset(0)]
        private long data;

        [System.Runtime.CompilerServices.NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        internal struct ValueData
        {
            private long data;

            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [System.Runtime.CompilerServices.NativeCppClass]
            internal struct ValueContent
            {
                [FieldOffset(0)]
                private long data;

                /// <summary>
                /// A 16-byte sequential record sized to fill its 16-byte enclosing union exactly.
                /// </summary>
                [StructLayout(LayoutKind.Sequential, Size = 16)]
                [System.Runtime.CompilerServices.NativeCppClass]
                internal struct RecordData
                {
                    private long data;
                }

            }
        }
    }

    /// <summary>
    /// Same shape, sizes and attributes as ValueUnion, down to the 16-byte record.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct AlternateUnion
    {
        [FieldOffset(0)]
        private long data;

        [System.Runtime.CompilerServices.NativeCppClass]
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        internal struct AlternateData
        {
            private long data;

            [StructLayout(LayoutKind.Explicit, Size = 16)]
            [System.Runtime.CompilerServices.NativeCppClass]
            internal struct AlternateContent
            {
                [FieldOffset(0)]
                private long data;

                [StructLayout(LayoutKind.Sequential, Size = 16)]
                [System.Runtime.CompilerServices.NativeCppClass]
                internal struct AlternateRecord
                {
                    private long data;
                }

            }
        }
    }

}

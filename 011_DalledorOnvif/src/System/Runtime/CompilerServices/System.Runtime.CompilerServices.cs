using System;

namespace System.Runtime.CompilerServices;

/// <summary>
/// Specifies that a type has required null annotations.
/// This attribute may be emitted by the compiler to ensure that assemblies compiled with a
/// prior version of the compiler include correct metadata when recompiled.
/// <para>This attribute is not intended to be used in source code.</para>
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct |
    AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate,
    AllowMultiple = false,
    Inherited = false)]
[Microsoft.CodeAnalysis.Embedded]
sealed class NullableContextAttribute : Attribute
{
    /// <summary>
    /// The one byte holds the nullability annotation that applies by default within the marked
    /// scope.
    /// </summary>
    public readonly byte Flag;

    public NullableContextAttribute(byte a) {
        Flag = a;
    }
}

/// <summary>
/// Specifies the annotation on a type, using the encoding expected by metadata.
/// This attribute may be emitted by the compiler to ensure that assemblies compiled with a
/// prior version of the compiler include correct metadata when recompiled.
/// <para>This attribute is not intended to be used in source code.</para>
/// </summary>
[AttributeUsage(
    AttributeTargets.Class |
    AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event |
    AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter,
    AllowMultiple = false,
    Inherited = false)]
[Microsoft.CodeAnalysis.Embedded]
sealed class NullableAttribute : Attribute
{
    public readonly byte[] NullableFlags;

    public NullableAttribute(byte a) {
        // The single-byte form stores its value as an array of one element, so readers only ever
        // need to handle the array form.
        NullableFlags = [ a ];
    }

    /// <summary>
    /// Takes one byte for each type component of a nested or generic type; the array is stored as
    /// passed, not copied.
    /// </summary>
    public NullableAttribute(byte[] a) {
        NullableFlags = a;
    }
}

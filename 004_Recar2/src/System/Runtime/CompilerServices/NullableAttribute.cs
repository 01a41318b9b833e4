namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Used to store information about C#/VB 8.0 nullable reference types. This assembly-level attribute is
    /// emitted if the assembly is using any reference type nullable or non-nullable. This type is defined
    /// within the CodeAnalysis namespace as it has some additional special treatment within the compilers:
    /// 1. It is omitted if CodeAnalysis.EmbeddedAttribute is emitted.
    /// 2. Its argument, a byte or byte[] value, is emitted as ImmutableArray{Byte}, if used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// Initializes an instance of the NullableAttribute with a byte value (0, 1, or 2).
        /// </summary>
        public NullableAttribute(byte value) => NullableFlags = new[] { value };

        /// <summary>
        /// Initializes an instance of the NullableAttribute with an array of byte values (0, 1, or 2).
        /// </summary>
        public NullableAttribute(byte[] value) => NullableFlags = value;
    }
}

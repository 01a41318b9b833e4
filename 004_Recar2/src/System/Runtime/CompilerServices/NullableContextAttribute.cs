namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Used to store information about C#/VB 8.0 nullability context. This attribute is used to
    /// reduce the size of the <see cref="NullableAttribute"/> emitted by the compiler
    /// when the a nullability context spans multiple members. This attribute is only emitted when all
    /// "code" members (methods, etc.) within a parent type (e.g. class) share the same nullability values,
    /// which is different from the parent type's nullability values. This attribute is also
    /// emitted if all "code" members within a method share the same value, which is different from
    /// the containing method's nullable values.
    /// For example:
    /// <code>
    /// public class Program // Program emitted without any attributes, inherits VB module nullable value.
    /// {
    ///     [NullableContextAttribute(2)]
    ///     public void A(string s) // A has same nullable values as the containing type Program
    ///     { }
    ///
    ///     [NullableContextAttribute(2)]
    ///     public void B(string s) // B has same nullable values as the containing type Program
    ///     { }
    /// }
    ///
    /// public class Program2 // Program2 emitted without any attributes, inherits VB module nullable value.
    /// {
    ///     [Nullable(0)]
    ///     public void A(string s) // Non-default nullable value of 0 required on A
    ///     { }
    ///
    ///     [Nullable(0)]
    ///     public void B(string s) // Non-default nullable value of 0 required on B
    ///     { }
    ///
    ///     public void C(string s) // C uses madule value
    ///     { }
    /// }
    /// </code>
    /// Module nullable value of 2 with Program class emitting NullableContextAttribute(2) as all methods within share this.
    /// Program2 class emits NullableAttribute instances on the member rather than the type as less instructions are required overall.
    /// 
    /// This attribute is defined in the CodeAnalysis namespace as it has some additional special treatment 
    /// within the compilers:
    /// 1. It is omitted if CodeAnalysis.EmbeddedAttribute is emitted.
    ///  
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Initializes an instance of the NullableContextAttribute with a byte value (0, 1, or 2).
        /// </summary>
        public NullableContextAttribute(byte value) => Flag = value;
    }
}

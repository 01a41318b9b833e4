using System;

namespace Dalledor
{
    /// <summary>
    /// Special annotation to provide the Resharper's code analysis which will help solve an unassigned readonly field issue
    /// How an entity marked with attribute is used implicitly
    /// </summary>
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines bits 1, 2 and 4 into 7; InstantiatedNoFixedConstructorSignature, 8, is not part
        /// of it. Declared before its members, which C# allows for constant references.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>
        /// Only entity marked with attribute considered used.
        /// </summary>
        Access = 1,
        /// <summary>
        /// Indicates implicit assignment to a member.
        /// </summary>
        Assign = 2,
        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature. That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,
        /// <summary>
        /// Indicates implicit instantiation of a type.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }
}

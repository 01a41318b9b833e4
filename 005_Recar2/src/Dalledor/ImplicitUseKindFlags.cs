#pragma warning disable 1591

using System;

namespace Dalledor
{
    /// <summary>
    /// Flag values combine bitwise. Default is Access | Assign |
    /// InstantiatedWithFixedConstructorSignature, which is 1 | 2 | 4 = 7.
    /// InstantiatedNoFixedConstructorSignature (8) is not included.
    /// </summary>
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>All use patterns: assign, and all constructors</summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>Access of class member is implicit</summary>
        Access = 1,

        /// <summary>Write access of property or event is implicit</summary>
        Assign = 2,

        /// <summary>
        /// Instantiation of a class using any constructor that doesn't have any arguments
        /// or any parameters with default values is implicit
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 0x04,

        /// <summary>Instantiation of a class is implicit, no matter which constructor is used</summary>
        InstantiatedNoFixedConstructorSignature = 1 << 3,
    }
}

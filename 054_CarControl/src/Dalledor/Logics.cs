/*
 * Defines four internal enums: a plain list of assertion conditions numbered 0 to 3, and three
 * [Flags] sets whose combined members are bitwise ORs of single bits.
 */
using System;

namespace Dalledor
{
    internal enum AssertionConditionType : int
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    internal enum CollectionAccessType : int
    {
        /// <summary>
        /// Zero value with no bits set, so HasFlag(None) is true for every value.
        /// </summary>
        None,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Equals 6, so it carries the ModifyExistingContent bit and matches a HasFlag check for
        /// it.
        /// </summary>
        UpdatedContent = 4 | ModifyExistingContent
    }

    [Flags]
    internal enum ImplicitUseKindFlags : int
    {
        /// <summary>
        /// Equals 7, the three lowest bits; InstantiatedNoFixedConstructorSignature (8) is left
        /// out.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    internal enum ImplicitUseTargetFlags : int
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// Equals 3, combining Itself (1) and Members (2).
        /// </summary>
        WithMembers = Itself | Members,
        WithInheritors = 4,
    }
}

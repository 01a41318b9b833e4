/*
 * Declares internal enums; in the three [Flags] ones, combined members are bitwise ORs of
 * single-bit members.
 */
using System;

namespace Dalledor
{
    internal enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    [Flags]
    internal enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Value 6: holds the ModifyExistingContent bit (2) plus 4, so a test for
        /// ModifyExistingContent also matches it.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4,
    }

    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Value 7 (1|2|4); the bit 8 member is left out.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
    }
}

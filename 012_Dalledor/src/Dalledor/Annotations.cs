/*
 * Internal enums for assertion conditions, collection access and implicit-use markers; the flag
 * enums combine their values bitwise.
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
        /// Value 6 is ModifyExistingContent (2) plus bit 4.
        /// </summary>
        UpdatedContent = 6,
    }

    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Value 7 equals Access | Assign | InstantiatedWithFixedConstructorSignature.
        /// </summary>
        Default = 7,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = 1,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// Value 3 equals Itself | Members; Default shares value 1 with Itself.
        /// </summary>
        WithMembers = 3,
    }
}

/*
 * Declares flag enums for implicit-use kinds, implicit-use targets and collection access, plus a
 * plain enum of assertion condition types.
 */
using System;
namespace Dalledor {
    [Flags]
    internal enum ImplicitUseKindFlags {
        /// <summary>
        /// Default sets the Access, Assign and fixed-signature instantiation bits, so its value is
        /// 1|2|4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    internal enum ImplicitUseTargetFlags {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithInheritors = 4,
        /// <summary>
        /// WithMembers is Itself | Members, so its value is 1|2 = 3.
        /// </summary>
        WithMembers = Itself | Members
    }

    internal enum AssertionConditionType {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    internal enum CollectionAccessType {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// UpdatedContent is 2|4 = 6, so it also carries the ModifyExistingContent bit.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}

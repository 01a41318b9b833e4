/*
 * Defines internal enums; the two Flags types give each basic member its own bit so values combine
 * with bitwise OR.
 */
namespace Dalledor {

    using System;

    internal enum AssertionConditionType {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    [Flags]
    internal enum ImplicitUseKindFlags {
        /// <summary>
        /// Default is 7, combining bits 1, 2 and 4.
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

        /// <summary>
        /// WithMembers is 3, Itself (1) combined with Members (2); Default equals Itself alone.
        /// </summary>
        WithMembers = Itself | Members,
    }

}

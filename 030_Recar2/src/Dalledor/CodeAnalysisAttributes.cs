using System;

namespace Dalledor
{
    [Flags]
    enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines access, assignment and fixed-signature instantiation, so it equals 7 as
        /// a bit mask.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        Access = 1,

        // Indicates implicit assignment to a member.
        Assign = 2,

        // Indicates implicit instantiation of a type
        // with fixed constructor signature. That means
        // any unused constructor parameters won't be reported as such.
        InstantiatedWithFixedConstructorSignature = 4,

        // Indicates implicit instantiation of a type.
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default targets only the marked entity, not its members or inheritors.
        /// </summary>
        Default = Itself,

        Itself = 1,

        // Members of entity marked with attribute are considered used.
        Members = 2,

        WithInheritors = 4,

        // Entity marked with attribute and all its members considered used.
        WithMembers = Itself | Members,
    }

    [Flags]
    enum CollectionAccessType
    {
        None = 0x0,

        Read = 0x1,

        ModifyExistingContent = 0x2,

        /// <summary>
        /// UpdatedContent is 0x6 so that testing for ModifyExistingContent (0x2) also succeeds for
        /// it.
        /// </summary>
        UpdatedContent = 0x6, // implies ModifyExistingContent 
    }

    /// <summary>
    /// Values count up from 0 in declaration order, so reordering changes their numbers.
    /// </summary>
    enum AssertionConditionType
    {
        IS_TRUE = 0,

        IS_FALSE,

        IS_NULL,

        IS_NOT_NULL,
    }
}

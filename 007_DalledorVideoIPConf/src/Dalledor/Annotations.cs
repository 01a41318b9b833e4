using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;


namespace Dalledor
{

    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is declared before Itself but takes its value, 1, so both names compare equal.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
        WithInheritors = 4
    }

    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines the first three flags: 1 | 2 | 4 gives 7, leaving out
        /// InstantiatedNoFixedConstructorSignature.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }


    /// <summary>
    /// Specify how method or operator will affected by AssertionCondition attribute
    /// </summary>
    internal enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3
    }

    [Flags]
    internal enum CollectionAccessType
    {
        /// <summary>Method does not use or modify collection (or other type) content</summary>
        None = 0,
        /// <summary>Method only reads collection (or other type) content</summary>
        Read = 1,
        /// <summary>Method can change collection (or other type) content</summary>
        ModifyExistingContent = 2,
        /// <summary>Method can replace entire collection (or other type) with new \ updated content</summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}

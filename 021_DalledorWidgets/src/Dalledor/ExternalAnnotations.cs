using System;




namespace Dalledor
{
    [Flags]
    internal enum CollectionAccessType
    {
        /// <summary>Method does not use or modify content of the collection.</summary>
        None = 0,

        /// <summary>Method only reads content of the collection but does not modify it.</summary>
        Read = 1,

        /// <summary>Method can change content of the collection but does not add new elements.</summary>
        ModifyExistingContent = 2,

        /// <summary>Method can add new elements to the collection.</summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is declared before its members but is still 7, the union of Access, Assign and
        /// InstantiatedWithFixedConstructorSignature.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>Only entity marked with attribute considered used.</summary>
        Access = 1,

        /// <summary>Indicates implicit assignement to a member.</summary>
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>Indicates implicit instantiation of a type.</summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Specify what is considered used implicitly.
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,

        /// <summary>Members of entity marked with attribute are considered used.</summary>
        Members = 2,

        /// <summary>Inheritors of entity marked with attribute are considered used.</summary>
        WithInheritors = 4,

        /// <summary>Entity marked with attribute and all its members considered used.</summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// Values are fixed from zero because annotated assertion methods refer to them by number.
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>Indicates that the marked parameter should be evaluated to true.</summary>
        IS_TRUE = 0,

        /// <summary>Indicates that the marked parameter should be evaluated to false.</summary>
        IS_FALSE = 1,

        /// <summary>Indicates that the marked parameter should be evaluated to null value.</summary>
        IS_NULL = 2,

        /// <summary>Indicates that the marked parameter should be evaluated to not null value.</summary>
        IS_NOT_NULL = 3,
    }
}

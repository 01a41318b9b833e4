using System;

namespace Dalledor
{
    /// <summary>
    /// Specify what is considered to be used implicitly when marked with an implicit-use annotation.
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Entity marked with attribute is used implicitly and is not reported.
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Members of the entity marked with attribute are considered used.
        /// </summary>
        Members = 1 << 1,

        /// <summary>
        /// Entity marked with attribute and its members are considered used.
        /// </summary>
        WithMembers = Itself | Members,

        /// <summary>
        /// Inheritors of the entity marked with attribute are considered used.
        /// </summary>
        WithInheritors = 1 << 2,

        /// <summary>
        /// Entity marked with attribute is used implicitly and is not reported.
        /// </summary>
        Itself = 1 << 0
    }

    /// <summary>
    /// Specify how an entity is considered to be used implicitly.
    /// </summary>
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines Access (1), Assign (2) and InstantiatedWithFixedConstructorSignature (4), so
        /// Default equals 7. InstantiatedNoFixedConstructorSignature (8) is not part of it, and
        /// neither flag implies the other. A member may refer to the ones declared below it,
        /// because enum constants are resolved by name and not by the order they appear in.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Only entity marked with attribute considered used.
        /// </summary>
        Access = 1 << 0, //  1

        /// <summary>
        /// Indicates implicit assignment to a member.
        /// </summary>
        Assign = 1 << 1, //  2

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 1 << 2,  //  4

        /// <summary>
        /// Indicates implicit instantiation of a type.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 1 << 3 //  8
    }

    /// <summary>
    /// Determines how a method accesses the marked collection.
    /// </summary>
    [Flags]
    internal enum CollectionAccessType
    {
        /// <summary>
        /// Method does not use or modifies content of the collection.
        /// </summary>
        None = 0,

        /// <summary>
        /// Method only reads content of the collection but does not modify it.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Method can change content of the collection but does not add new elements.
        /// </summary>
        ModifyExistingContent = 2,

        /// <summary>
        /// Method can add new elements to the collection.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    /// Determines the condition an assertion method checks.
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that the marked value is the condition itself.
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        /// Indicates that the marked value is inverted.
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        /// Indicates that the marked expression  should be compared with <see langword="null"/>.
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        /// Indicates that the marked expression should be checked for not <see langword="null"/>.
        /// </summary>
        IS_NOT_NULL = 3
    }
}

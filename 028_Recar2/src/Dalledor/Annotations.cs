// ReSharper disable All
using System;

namespace Dalledor
{
    /// <summary>
    /// Condition an assertion parameter is checked against; the explicit numbers keep each member's
    /// value fixed if members are reordered.
    /// </summary>
    internal enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to true.
        /// </summary>
        IS_TRUE = 0,

        /// <summary>
        /// Indicates that the marked parameter should be evaluated to false.
        /// </summary>
        IS_FALSE = 1,

        /// <summary>
        /// Indicates that the marked parameter should be evaluated to null value.
        /// </summary>
        IS_NULL = 2,

        /// <summary>
        /// Indicates that the marked parameter should be evaluated to not null value.
        /// </summary>
        IS_NOT_NULL = 3,
    }

    /// <summary>
    /// Bit flags that combine with |, so WithMembers is 1 | 2 = 3, while WithInheritors (4) is a
    /// separate bit.
    /// </summary>
    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default value (flag <see langword="Itself" />)
        /// </summary>
        Default = Itself,

        /// <summary>
        /// Only the entity marked with the attribute is considered used; Default has the same
        /// value.
        /// </summary>
        Itself = 1,

        /// <summary>
        /// Members of entity marked with attribute are considered used.
        /// </summary>
        Members = 2,

        /// <summary>
        /// Entity marked with attribute and all its members considered used.
        /// </summary>
        WithMembers = Itself | Members,

        /// <summary>
        /// Entity marked with attribute and all its inheritors considered used.
        /// </summary>
        WithInheritors = 4
    }

    /// <summary>
    /// Bit flags for the ways an entity counts as implicitly used; each member is a distinct power
    /// of two so they can be combined.
    /// </summary>
    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines Access, Assign and InstantiatedWithFixedConstructorSignature, giving 1 | 2 | 4
        /// = 7; InstantiatedNoFixedConstructorSignature (8) is not part of it.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Only entity marked with attribute considered used.
        /// </summary>
        Access = 1,

        /// <summary>
        /// Indicates implicit assignment to a member.
        /// </summary>
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Indicates implicit instantiation of a type.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    /// <summary>
    /// Specify what is considered to be accessed as collection in collection initializer.
    /// </summary>
    [Flags]
    internal enum CollectionAccessType
    {
        /// <summary>
        /// No code analysis is made for the collection in collection initializer.
        /// </summary>
        None = 0b000,

        /// <summary>
        /// Reading collection content is considered to be Collection Access.
        /// </summary>
        Read = 0b001,

        /// <summary>
        /// Modifying existing collection content is considered to be Collection Access.
        /// </summary>
        ModifyExistingContent = 0b010,

        /// <summary>
        /// Initialising new collection content is considered to be Collection Access.<br />
        /// This includes: initializing new collection with collection initializer,
        /// adding new elements into collection, binding collection to UI control
        /// (because UI control will automatically update bound collection)
        /// </summary>
        UpdatedContent = ModifyExistingContent | 0b100,
    }
}

using System;

namespace Dalledor;

//
// Summary:
//     Specifies that this constant, parameter, or field is meant to be used or supplied implicitly
//     by code, for example, reflection, external component, etc. This attribute can have
//     different flags.
[Flags]
internal enum ImplicitUseKindFlags
{

    //
    // Summary:
    //     Specifies using a constant, field or property or enumerating value implicitly.
    //     Applying this flag to a member assumes all types marked with a corresponding Microsoft.CodeAnalysis.Annotations.UsedImplicitlyAttribute.TargetFlags
    //     are used implicitly. For example, [UsedImplicitly] and this code will not be marked
    //     as redundant: Event += EventHandler;
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    //
    // Summary:
    //     Specifies implicit usage of a member for getting its value (if applicable) or for
    //     calling (if applicable), i.e. the member itself is used in regular ways.
    Access = 1,
    //
    // Summary:
    //     Specifies implicit usage of a member for setting its value only (if applicable),
    //     i.e. the member itself is possibly not used directly.
    Assign = 2,
    //
    // Summary:
    //     Specifies that a class is instantiated by external code outside the inspected scope
    //     with a constructor with fixed signature.
    InstantiatedWithFixedConstructorSignature = 4,
    //
    // Summary:
    //     Specifies that a class is instantiated by external code outside the inspected scope
    //     with a constructor with no signature guarantees.
    InstantiatedNoFixedConstructorSignature = 8
}

//
// Summary:
//     Should be used on attributes and causes ReSharper to not mark symbols marked with
//     such attributes as unused (as well as by other usage inspections). This attribute
//     can have different target flags.
[Flags]
internal enum ImplicitUseTargetFlags
{
    //
    // Summary:
    //     Same as Microsoft.CodeAnalysis.Annotations.UsedImplicitlyAttribute.TargetFlags.Itself
    Default = Itself,
    //
    // Summary:
    //     The symbol itself is marked implicitly: a type will be marked as instantiated and
    //     its constructor as invoked, a method or property will be treated as used, etc.
    Itself = 1,
    //
    // Summary:
    //     Members of the symbol also get the implicit marking.
    Members = 2,
    //
    // Summary:
    //     Brings implicit marking to all members in the whole inheritance hierarchy.
    WithMembers = 3,
    //
    // Summary:
    //     Brings implicit marking to all inheritors of the type.
    WithInheritors = 4
}

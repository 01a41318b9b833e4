/*
 * Declares internal enums, mostly combinable bit flags, with the missing-documentation warning
 * disabled around them.
 */
using System;

namespace Dalledor;
#pragma warning disable CS1591
[Flags]
enum ImplicitUseTargetFlags : int
{
  Default = 0x01,
  Itself = Default,
  Members = 0x02,
  WithInheritors = 0x04,
  /// <summary>
  /// Combines bits 0x01 and 0x02, giving 0x03.
  /// </summary>
  WithMembers = Default | Members
}

[Flags]
enum ImplicitUseKindFlags : int
{
  /// <summary>
  /// Equals Access, Assign and InstantiatedWithFixedConstructorSignature combined (0x01|0x02|0x04);
  /// 0x08 is excluded.
  /// </summary>
  Default = 0x07,
  Access = 0x01,
  Assign = 0x02,
  InstantiatedWithFixedConstructorSignature = 0x04,
  InstantiatedNoFixedConstructorSignature = 0x08
}
enum AssertionConditionType
{
  IS_TRUE = 0,
  IS_FALSE = 1,
  IS_NULL = 2,
  IS_NOT_NULL = 3,
}
[Flags]
enum CollectionAccessType : int
{
  None = 0,
  Read = 0x1,
  ModifyExistingContent = 0x2,
  UpdatedContent = 0x6
}
#pragma warning restore CS1591

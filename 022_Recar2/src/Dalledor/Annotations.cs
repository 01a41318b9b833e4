/*
 * Internal enums naming assertion conditions and flag sets for collection access and implicit use;
 * composite flag members are unions of single bits.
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
      UpdatedContent = 6,
   }

   [Flags]
   internal enum ImplicitUseKindFlags
   {
      /// <summary>
      /// 7 is Access | Assign | InstantiatedWithFixedConstructorSignature (1|2|4).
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
      /// 3 is Itself | Members.
      /// </summary>
      WithMembers = 3,
   }
}

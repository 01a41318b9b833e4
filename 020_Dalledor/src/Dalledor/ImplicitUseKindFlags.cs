/*
 * Bit flags for kinds of implicit use; Default is declared before its parts yet equals 7 (1|2|4),
 * leaving out bit 8.
 */
namespace Dalledor {
  [System.Flags]
  internal enum ImplicitUseKindFlags
  {
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8,
  }
}

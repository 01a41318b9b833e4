/*
 * Target flags where Default equals Itself (1) and WithMembers is 3 (Itself|Members).
 */
namespace Dalledor {
  [System.Flags]
  internal enum ImplicitUseTargetFlags
  {
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithMembers = Itself | Members,
    WithInheritors = 4,
  }
}

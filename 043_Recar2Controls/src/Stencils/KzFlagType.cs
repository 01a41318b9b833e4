/*
 * Values run 0 to 3, then 5 and 6; no member is 4.
 */
namespace Recar2.Controls.Stencils;

public enum KzFlagType
{
    None,
    IsKzFlag,
    IsShield,
    IsStar,
    IsKzPresidentFlag = 5,
    IsKzAdministrationFlag
}

/*
 * Flag kinds numbered 0 to 4; None is zero, the default.
 */
namespace Recar2.Controls.Stencils;

public enum ByFlagType
{
    None,
    IsByFlag,
    IsLegalAndPhysicalPersonNew,
    IsLegalAndPhysicalPersonOld,
    IsTransit
}

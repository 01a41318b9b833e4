/*
 * Flag kinds numbered 0 to 2; None is zero, the default.
 */
namespace Recar2.Controls.Stencils;

public enum KgFlagType
{
    None,
    IsKgSmallFlag,
    IsKgBigFlag
}

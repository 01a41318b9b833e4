/*
 * Flag kinds numbered 0 to 3; None is zero, the default.
 */
namespace Recar2.Controls.Stencils;

public enum AmFlagType
{
    None,
    AmFlag,
    AmOldHologram,
    AmNewHologram
}

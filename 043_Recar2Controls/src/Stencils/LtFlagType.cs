/*
 * Two flag kinds: None (zero, the default) and IsLtFlag (1).
 */
namespace Recar2.Controls.Stencils;

public enum LtFlagType
{
    None,
    IsLtFlag
}

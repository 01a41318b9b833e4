/*
 * Two flag kinds: None (zero, the default) and IsUzFlag (1).
 */
namespace Recar2.Controls.Stencils;

public enum UzFlagType
{
    None,
    IsUzFlag
}

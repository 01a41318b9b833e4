/*
 * Two flag kinds: None (zero, the default) and IsChEmblem (1).
 */
namespace Recar2.Controls.Stencils;

public enum ChFlagType
{
    None,
    IsChEmblem
}

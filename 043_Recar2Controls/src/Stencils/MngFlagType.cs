/*
 * Two flag kinds: None (zero, the default) and IsMngAbbreviation (1).
 */
namespace Recar2.Controls.Stencils;

public enum MngFlagType
{
    None,
    IsMngAbbreviation
}

/*
 * Two placements for a two-line flag; Top is zero, the default.
 */
namespace Recar2.Controls.Stencils;

public enum TwoLineFlagDockStyle
{
    Top,
    Bottom
}

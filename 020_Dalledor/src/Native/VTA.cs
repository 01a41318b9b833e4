/*
 * Vertical-text alignment flags reusing TA bits with swapped axes: LEFT 8, BOTTOM 2.
 */
using System;

namespace Native;

[Flags]
enum VTA : uint
{
    BASELINE = 24,
    LEFT = 8,
    RIGHT = 0,
    CENTER = 6,
    BOTTOM = 2,
    TOP = 0
}

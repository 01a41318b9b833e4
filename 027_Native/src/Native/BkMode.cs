/*
 * Two background modes, 1 and 2, with no member for zero.
 */
namespace Native;

internal enum BkMode : int {

    TRANSPARENT = 1,

    OPAQUE = 2,

}

/*
 * Flags that choose color-key, per-pixel alpha or opaque layered-window updates.
 */
namespace Native;

enum ULW
{
    ALPHA = 0x00000002,
    COLORKEY = 0x00000001,
    ULW_OPAQUE = 0x00000004
}

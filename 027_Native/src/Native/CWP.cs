/*
 * Flag bits for skipping windows; ALL is zero, meaning no skip bit is set.
 */
namespace Native;

[Flags]
internal enum CWP : int {
    ALL = 0x0000,
    SKIPDISABLED = 0x0002,
    SKIPINVISIBLE = 0x0001,
    SKIPTRANSPARENT = 0x0004,
}

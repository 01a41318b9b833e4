namespace Native;

// Windows Animation Flags for the AnimateWindow API call
[Flags]
internal enum AW : int {
    /// <summary>
    /// Combine one direction flag with SLIDE, or use BLEND or CENTER; HIDE selects the hide
    /// animation.
    /// </summary>
    ACTIVATE = 0x00020000,
    BLEND = 0x00080000,
    CENTER = 0x00000010,
    HIDE = 0x00010000,
    HOR_POSITIVE = 0x00000001,
    HOR_NEGATIVE = 0x00000002,
    SLIDE = 0x00040000,
    VER_POSITIVE = 0x00000004,
    VER_NEGATIVE = 0x00000008,
}

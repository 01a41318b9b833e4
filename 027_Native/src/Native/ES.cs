namespace Native;

// Thread Execution State Constants, for predicting and initiating periods of system idle time
[Flags]
internal enum ES : uint {
    /// <summary>
    /// Without CONTINUOUS, these requirements apply only once instead of persisting.
    /// </summary>
    SYSTEM_REQUIRED = 0x00000001,
    DISPLAY_REQUIRED = 0x00000002,
    USER_PRESENT = 0x00000004,
    AWAYMODE_REQUIRED = 0x00000040,
    CONTINUOUS = 0x80000000,
}

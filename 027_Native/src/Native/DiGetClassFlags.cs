namespace Native;

// Device Setup API Get Class Flags
[Flags]
internal enum DiGetClassFlags : uint {
    /// <summary>
    /// Bit flags; DIGCF_DEVICEINTERFACE switches matching to interface classes.
    /// </summary>
    DIGCF_DEFAULT = 0x00000001,
    DIGCF_PRESENT = 0x00000002,
    DIGCF_ALLCLASSES = 0x00000004,
    DIGCF_PROFILE = 0x00000008,
    DIGCF_DEVICEINTERFACE = 0x00000010,
}

namespace Native;

// Color table type.
internal enum DibUsage : uint {
    /// <summary>
    /// Selects how color table entries are read: as RGB values or as palette indices.
    /// </summary>
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
}

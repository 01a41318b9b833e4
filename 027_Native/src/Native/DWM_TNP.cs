namespace Native;

// Defines property flags to customize rendering of thumbnail properties.  See: DWM_THUMBNAIL_PROPERTIES.
[Flags]
internal enum DWM_TNP : int {
    /// <summary>
    /// Mark only the thumbnail property fields that were filled in.
    /// </summary>
    RECTDESTINATION = 0x0000_0001,
    RECTSOURCE = 0x0000_0002,
    OPACITY = 0x0000_0004,
    VISIBLE = 0x0000_0008,
    SOURCECLIENTAREAONLY = 0x0000_0010,
}

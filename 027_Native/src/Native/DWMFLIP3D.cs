namespace Native;

/// <summary>
/// 可用于DWM_PresentationOptions枚举的值，指定DWMFLIP3D转换期间单个窗口的呈现行为。
/// </summary>
internal enum DWMFLIP3D : int {
    /// <summary>
    /// 指定窗口在翻转3D期间正常显示。
    /// </summary>
    DEFAULT = 0x00000000,

    /// <summary>
    /// 指定窗口及其窗口缩略图可能从翻转3D剪切。
    /// </summary>
    EXCLUDEBELOW = 0x00000001,

    /// <summary>
    /// 指定窗口及其窗口缩略图可能会覆盖翻转3D。
    /// </summary>
    EXCLUDEABOVE = 0x00000002,
}

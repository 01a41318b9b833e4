namespace Native;

/// <summary>
/// Bits may be set together; INHERITED can appear alongside SHELL.
/// </summary>
[Flags]
internal enum DWM_CLOAKED : int {
    /// <summary>
    /// 使用DWMWA_CLOAK应用程序cloaked的窗口。
    /// </summary>
    APP = 0x0000_0001,
    /// <summary>
    /// 由DWM因为外壳程序隐藏的窗口已cloaked。
    /// </summary>
    SHELL = 0x0000_0002,
    /// <summary>
    /// cloaked，因为它位于cloaked的所有者窗口。作为上一个DWM_CLOAKED_SHELL，DWM_CLOAKED_INHERITED可能是cloaked的结果。
    /// </summary>
    INHERITED = 0x0000_0004,
}

namespace Native;

/// <summary>
/// 控制桌面窗口管理器（DWM）的合成。
/// </summary>
internal enum DWM_EC : int {

    /// <summary>
    /// 禁用桌面窗口管理器（DWM）的合成。
    /// </summary>
    DISABLECOMPOSITION = 0,

    /// <summary>
    /// 启用桌面窗口管理器（DWM）的合成。
    /// </summary>
    ENABLECOMPOSITION = 1,

}

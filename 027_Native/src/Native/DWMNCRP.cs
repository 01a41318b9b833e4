namespace Native;

/// <summary>
/// Plain values, not flags; set exactly one of them.
/// </summary>
internal enum DWMNCRP : int {
    /// <summary>
    /// 启用或禁用非客户端呈现基于窗口样式。
    /// </summary>
    USEWINDOWSTYLE = 0x00000000,

    /// <summary>
    /// 禁用非客户端渲染。
    /// </summary>
    DISABLED = 0x00000001,

    /// <summary>
    /// 启用非客户端渲染。
    /// </summary>
    ENABLED = 0x00000002,
}

namespace Native;

/// <summary>
/// 对FlashWindow和FlashWindowEx函数进行闪烁功能设置。
/// </summary>
[Flags]
internal enum FLASHW : int {
    /// <summary>
    /// 同时闪烁标题栏和任何标题栏按钮。
    /// </summary>
    ALL = 0x00000003,

    /// <summary>
    /// 闪烁窗口的标题。
    /// </summary>
    CAPTION = 0x00000001,

    /// <summary>
    /// 停止闪烁窗口。 系统将窗口恢复到原始状态。
    /// </summary>
    STOP = 0,

    /// <summary>
    /// 闪烁窗口，直到系统发送前景通知。
    /// </summary>
    TIMER = 0x00000004,

    /// <summary>
    /// 闪烁窗口，直到系统发送前景通知或直到 FLASHWINFO 结构的 dwCount 成员中设置的标记数结束（以先发生者为准）。
    /// </summary>
    TIMERNOFG = 0x0000000C,

    /// <summary>
    /// 闪烁任务栏按钮。
    /// </summary>
    TRAY = 0x00000002,
}

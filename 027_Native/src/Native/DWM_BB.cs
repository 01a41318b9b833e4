namespace Native;

/// <summary>
/// Set a bit here for each DWM_BLURBEHIND field that should be applied.
/// </summary>
[Flags]
internal enum DWM_BB : int {
    /// <summary>
    /// dwFlags字段中存在fEnable字段。
    /// </summary>
    ENABLE = 0x00000001,
    /// <summary>
    /// dwFlags字段中存在hRgnBlur字段。
    /// </summary>
    BLURREGION = 0x00000002,
    /// <summary>
    /// dwFlags字段中存在fTransitionOnMaximized字段。
    /// </summary>
    TRANSITIONONMAXIMIZED = 0x00000004,
}

namespace Native;

/// <summary>
/// GetWindow的参数。
/// </summary>
internal enum GW : uint {

    /// <summary>
    /// Relationship selectors, not Z-order positions, so these values cannot be combined.
    /// </summary>
    CHILD = 5,

    ENABLEDPOPUP = 6,

    /// <summary>
    /// 该窗口被放置在Z顺序的顶部。
    /// </summary>
    HWNDFIRST = 0,

    /// <summary>
    /// 窗口被放置在Z顺序的底部。如果hWnd是最高窗口，则该窗口是Z顺序中最高窗口的第一个窗口。
    /// <para/>如果hWnd是一个最高的窗口，该窗口是最高的窗口。
    /// </summary>
    HWNDLAST = 1,

    /// <summary>
    /// 指定的窗口的下一个窗口的Z顺序。如果指定的窗口是Z秩序中最后的窗口，该窗口是Z秩序中第一个最高的窗口。
    /// </summary>
    HWNDNEXT = 2,
    /// <summary>
    /// 在Z秩序中，指定的窗口被放置在顶部窗口之前。
    /// </summary>
    HWNDPREV = 3,

    /// <summary>
    /// Gets the owner window, which is not the same as the parent.
    /// </summary>
    OWNER = 4,
}

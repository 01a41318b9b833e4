using System.Runtime.InteropServices;

namespace Native;

/// <summary>
/// 若要控制DWM（桌面窗口管理器）提供的模糊效果，请使用此结构。
/// </summary>
/// <seealso cref="System.ValueType" />
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct DWM_BLURBEHIND {
    /// <summary>
    /// 指示提供了哪些字段的值。
    /// </summary>
    public DWM_BB dwFlags;

    /// <summary>
    /// 一个值，该值设置窗口是否模糊。如果此成员为TRUE，则窗口将模糊；否则为非模糊的。
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    public bool fEnable;

    /// <summary>
    /// 模糊应应用到的区域。如果为空，则模糊效果将在客户端区域上。
    /// </summary>
    public IntPtr hRgnBlur;

    /// <summary>
    /// 如果应模糊设计用于过渡到窗口最大化状态，则为要设置的值。
    /// </summary>
    [MarshalAs(UnmanagedType.Bool)]
    public bool fTransitionOnMaximized;
}

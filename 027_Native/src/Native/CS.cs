namespace Native;

// Class Styles
/// <summary>
/// 表示表示窗口类的样式。
/// </summary>
[Flags]
internal enum CS : int {
    BYTEALIGNCLIENT = 0x1000,
    BYTEALIGNWINDOW = 0x2000,

    /// <summary>
    /// CLASSDC and OWNDC (0x20) are different bits, so check which one is meant.
    /// </summary>
    CLASSDC = 0x40,

    /// <summary>
    /// 指示窗口类接收双击通知消息。
    /// 如果没有指定此样式，并且用户在基于此窗口类创建的窗口的工作区域中双击鼠标按钮，则窗口将接收一系列单击消息。
    /// </summary>
    DBLCLKS = 0x8,

    /// <summary>
    /// Plain bit values, so combine styles with bitwise OR.
    /// </summary>
    DROPSHADOW = 0x00020000,
    GLOBALCLASS = 0x4000,

    /// <summary>
    /// 指示当窗口移动或调整大小时，必须重新绘制该窗口的整个工作区域。
    /// 只要指定了此样式，窗口的工作区域的水平尺寸发生变化是合适的。
    /// 如果未设置此样式，则会重新绘制类中整个工作区的一部分以匹配新的宽度。
    /// </summary>
    HREDRAW = 0x2,

    /// <summary>
    /// 指示此类中的窗口不显示系统菜单，也不能关闭窗口。只要此类用于创建窗口，即可执行此操作。
    /// </summary>
    NOCLOSE = 0x200,

    /// <summary>
    /// 指示此类中的窗口为窗口创建唯一的设备上下文。
    /// 只要此类用于创建窗口，就可以这样做。由于给定的设备上下文仅允许同时进行一次更新，因此当线程必须防止其他线程等待（通常，更新时间是一个事件）时使用该上下文。
    /// </summary>
    OWNDC = 0x20,

    /// <summary>
    /// 设置虚拟的上下文关系，应传导到子窗口。
    /// </summary>
    PARENTDC = 128,

    /// <summary>
    /// 指示要保存的窗口内容以位的形式出现，前提是AdjustWindowRect函数不包括WS_CAPTION样式。
    /// 重叠或弹出窗口的暂时隐藏和显示仅此一次执行。隐藏重叠或弹出窗口的次数越多，系统占用的存储器就越多。
    /// 如果内存不足以容纳位，则结果是不确定的。
    /// </summary>
    SAVEBITS = 0x800,

    /// <summary>
    /// 指示在调整窗口大小或移动窗口的垂直尺寸发生变化时，必须重新绘制有关工作区域的窗口。如果未指定此样式，则会重新绘制类中整个工作区的一部分以匹配新的高度。
    /// </summary>
    VREDRAW = 0x1,

}

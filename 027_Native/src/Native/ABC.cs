namespace Native;

/// <summary>
/// A表示字体上一个字符最左边的距离，不同字符的A不同，有正负。
/// B表示字体AA的宽度。
/// C表示字体右边空白的宽度，可以为负数。
/// </summary>
/// <seealso cref="System.ValueType" />
internal struct ABC {

    /// <summary>
    /// May be negative; abcC below may be negative too, while abcB is always unsigned.
    /// </summary>
    public int abcA;

    public uint abcB;

    public int abcC;

}

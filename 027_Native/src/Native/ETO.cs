namespace Native;

[Flags]
internal enum ETO : uint {
    None = 0x0000,
    CLIPPED = 0x0004,

    /// <summary>
    /// 字符串包含作为字形索引提供的字符。
    /// </summary>
    GLYPH_INDEX = 0x0010,

    /// <summary>
    /// NUMERICSLATIN and RTLREADING use distinct bits, so a set bit tells which was meant.
    /// </summary>
    IGNORELANGUAGE = 0x00001000,

    NUMERICSLATIN = 0x00000800,

    NUMERICSLOCAL = 0x00000400,

    OPAQUE = 0x0002,

    PDY = 0x00002000,
    RTLREADING = 0x00000080,
}

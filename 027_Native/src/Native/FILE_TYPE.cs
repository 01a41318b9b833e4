namespace Native;

/// <summary>
/// 文件的类型
/// <para/>https://docs.microsoft.com/en-us/windows/win32/api/fileapi/nf-fileapi-getfiletype
/// </summary>
internal enum FILE_TYPE : int {
    /// <summary>
    /// 指定的文件是一个字符文件，通常是LPT设备或控制台。
    /// </summary>
    CHAR = 0x0002,

    /// <summary>
    /// 指定的文件是磁盘文件。
    /// </summary>
    DISK = 0x0001,

    /// <summary>
    /// 指定的文件是通过管道的套接字或命名进行的。
    /// </summary>
    PIPE = 0x0003,

    /// <summary>
    /// REMOTE is a high bit that can be combined with a type value, so mask it off before
    /// comparing.
    /// </summary>
    REMOTE = 0x8000,

    /// <summary>
    /// 无法识别文件类型。
    /// </summary>
    UNKNOWN = 0x0000,
}

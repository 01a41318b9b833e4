namespace Native;

// 与C SDK定义不同，这里的C#声明不支持DECLSPEC_SELECTANY
/// <summary>
/// Represents a property by its GUID-based property set identifier and its PID. 
/// </summary>
internal struct DEVPROPKEY {
    // fmtid
    public Guid fmtid;
    // pid
    public uint pid;
}

/*
 * Option enumerations for video encoding, transport, users, PTZ, time, discovery and imaging. None
 * sets explicit values, so each member is numbered from zero by its position, and reordering or
 * inserting members changes those numbers.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace Dalledor.Onvif;

/// <summary>
/// Shares names with H264Profile and Mpeg4Profile but not numbers: Baseline is 2 here and 0 in
/// H264Profile, so map by name, not by cast.
/// </summary>
public enum VideoEncodingProfiles
{
    Simple,
    AdvancedSimple,
    Baseline,
    Main,
    Main10,
    Extended,
    High
}

public enum TransportProtocol
{
    UDP,
    TCP,
    RTSP,
    HTTP,
}

public enum UserLevel
{
    Administrator,
    Operator,
    User,
    Anonymous,
    Extended,
}

public enum StreamType
{
    RTPUnicast,
    RTPMulticast
}

public enum MoveStatus
{
    Unknown,
    Idle,
    Moving
}

public enum SetDateTimeType
{
    Manual,
    NTP
}

public enum CapabilityCategory
{
    All,
    Analytics,
    Device,
    Events,
    Imaging,
    Media,
    PTZ
}

public enum DiscoveryMode
{
    Discoverable,
    NonDiscoverable
}

public enum ExposureMode
{
    Auto,
    Manual
}

public enum ExposurePriority
{
    LowNoise,
    FrameRate
}

public enum H264Profile
{
    Baseline,
    Main,
    Extended,
    High
}

public enum Mpeg4Profile
{
    SP,
    ASP
}

/// <summary>
/// On is 0 and Off is 1 here, while RotateMode puts Off at 0.
/// </summary>
public enum IrCutFilterMode
{
    On,
    Off,
    Auto
}

public enum RotateMode
{
    Off,
    On,
    Auto
}

public enum WideDynamicMode
{
    On,
    Off
}

public enum SceneOrientationMode
{
    Manual,
    Auto
}

public enum SceneOrientationOption
{
    Below,
    Horizon,
    Above
}

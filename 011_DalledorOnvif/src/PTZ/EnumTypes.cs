/*
 * PTZ flip and reverse modes; in both, Off is 0 and On is 1.
 */
namespace Dalledor.Onvif.PTZ;

public enum EFlipMode
{
    Off,
    On,
    Extended
}

public enum ReverseMode
{
    Off,
    On,
    Auto,
    Extended
}

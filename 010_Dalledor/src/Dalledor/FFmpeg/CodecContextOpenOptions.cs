/*
 * Holds settings for opening a codec context: subclasses supply the codec, and callers may add a
 * hardware device, a thread count, a thread type (Auto by default) and string options, which start
 * as an empty dictionary.
 */
using System.Collections.Generic;

namespace Dalledor.FFmpeg;

public abstract class CodecContextOpenOptions
{
    protected CodecContextOpenOptions()
    {
    }

    public abstract Codec Codec { get; set; }
    
    public HardwareDeviceContext? HardwareDeviceContext { get; set; }
    
    public int ThreadCount { get; set; }

    public Dictionary<string, string> Options { get; set; } = new();
    
    public ThreadType ThreadType { get; set; } = ThreadType.Auto;
}

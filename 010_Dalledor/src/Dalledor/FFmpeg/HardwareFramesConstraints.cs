using System.Collections.Generic;
using FFmpeg;

namespace Dalledor.FFmpeg;

/// <summary>
/// Provides constrains for HW frames of the <see cref="HardwareDeviceContext"/>
/// </summary>
public sealed class HardwareFramesConstraints
{
    internal unsafe HardwareFramesConstraints(AVHWFramesConstraints* constraints)
    {
        // Both lists are read up to the AV_PIX_FMT_NONE terminator of the native arrays.
        ValidHardwarePixelFormats = Utility
            .GetPixelFormats(constraints->valid_hw_formats, AVPixelFormat.AV_PIX_FMT_NONE);
        ValidSoftwarePixelFormats = Utility
            .GetPixelFormats(constraints->valid_sw_formats, AVPixelFormat.AV_PIX_FMT_NONE);

        // Sizes are copied at construction, so these values stay readable after the native
        // constraints are freed.
        MinWidth = constraints->min_width;
        MinHeight = constraints->min_height;
        MaxWidth = constraints->max_width;
        MaxHeight = constraints->max_height;
    }

    /// <summary>
    /// Gets the array of pixel formats supported as an input/output of the hardware decoder/encoder.
    /// </summary>
    public IReadOnlyList<PixelFormat> ValidHardwarePixelFormats { get; }

    /// <summary>
    /// Gets the array of pixel formats supported as input/output of the software filter, HW transfer.
    /// </summary>
    public IReadOnlyList<PixelFormat> ValidSoftwarePixelFormats { get; }
        
    /// <summary>
    /// Gets the maximum width supported by the hardware in the current context.
    /// </summary>
    public int MaxWidth { get; }

    /// <summary>
    /// Gets the maximum height supported by the hardware in the current context.
    /// </summary>
    public int MaxHeight { get; }

    /// <summary>
    /// Gets the minimum width supported by the hardware in the current context.
    /// </summary>
    public int MinWidth { get; }

    /// <summary>
    /// Gets the minimum height supported by the hardware in the current context.
    /// </summary>
    public int MinHeight { get; }
}

using System;

namespace Dalledor.Imaging.OpenVINO;

/// <summary>
/// The two options use separate bits, so both can be set together.
/// </summary>
[Flags]
public enum ImageConversionFlags
{
    None = 0,

    /// <summary>
    /// Save existing color scheme for YUV planar (I420), semi-planar (NV12) and packed (YUY2) formats
    /// when converting from/to MImage and OpenVINO blob.
    /// </summary>
    IgnoreColorForYUVPlanarFormats = 0b01,

    /// <summary>
    /// Normalize blob color to [0, 1] range when converting from/to MImage and OpenVINO blob.
    /// </summary>
    ZeroOneRange = 0b10
};

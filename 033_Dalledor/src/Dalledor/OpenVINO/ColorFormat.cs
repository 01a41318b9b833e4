namespace Dalledor.OpenVINO;

/// <summary>
/// Enum representing color formats.
/// </summary>
/// <remarks>
/// This flags comprises common color formats.
/// It may not cover all color formats that can appear in images.
/// </remarks>
public enum ColorFormat
{
    /// <summary>
    /// Plain image format without any semantic context whatsoever. To be used for custom color formats.
    /// </summary>
    Raw = 0,
    /// <summary>
    /// Image data is stored in RGB order.
    /// </summary>
    RGB = 1,
    /// <summary>
    /// Image data is stored in BGR order.
    /// </summary>
    BGR = 2,
    /// <summary>
    /// Image data is stored in RGB order with an additional fourth channel.
    /// </summary>
    RGBX = 3,
    /// <summary>
    /// Image data is stored in BGR order with an additional fourth channel.
    /// </summary>
    BGRX = 4,
    /// <summary>
    /// Image data is planar NV12: Y plane is followed by interleaved UV plane.
    /// </summary>
    NV12 = 5,
    /// <summary>
    /// Image data is planar I420 also known as YUV: Y plane followed by U plane followed by V plane.
    /// </summary>
    I420 = 6
}

namespace Dalledor.OpenVINO;

/// <summary>
/// Enum representing the supported image resize algorithms.
/// </summary>
public enum ResizeAlgorithm
{
    /// <summary>
    /// No resize.
    /// </summary>
    NoResize = 0,
    /// <summary>
    /// Bilinear resize.
    /// </summary>
    Bilinear = 1,
    /// <summary>
    /// Area resize.
    /// </summary>
    Area = 2
}

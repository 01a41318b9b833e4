namespace Dalledor.OpenVINO;

/// <summary>
/// Enum representing the supported normalization methods for LPR matrix.
/// </summary>
public enum NormalizationMethod
{
    /// <summary>
    /// No normalization.
    /// </summary>
    None  = 0,
    /// <summary>
    /// Works only with column shaped LPR matrices
    /// </summary>
    Softmax = 1,
    /// <summary>
    /// Works only with column shaped LPR matrices
    /// </summary>
    LogSoftmax = 2
}

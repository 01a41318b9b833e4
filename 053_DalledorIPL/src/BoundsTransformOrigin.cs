namespace Dalledor.IPL;

/// <summary>
/// Tells which top-left corner bounds-relative coordinates are measured from.
/// </summary>
public enum BoundsTransformOrigin
{
    /// <summary>
    /// The top-left corner of the source image.
    /// </summary>
    Source = 0,

    /// <summary>
    /// The top-left corner of the final image, once all transforms are applied.
    /// </summary>
    Target = 1,
}

using Dalledor.Video;

namespace Dalledor.IPL;

/// <summary>
/// Provides access to the images of a preview sequence.
/// </summary>
public interface IPreviewImageSource
{
  /// <summary>
  /// Gets the image provider.
  /// </summary>
  IImageSourceImages Images { get; }

  /// <summary>
  /// Gets the description of the image provider.
  /// </summary>
  PreviewImageSourceDescription Description { get; }
}

using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.FFmpeg;

namespace Dalledor.Video.FFmpeg;

/// <summary>
/// Represents class that renders frames using callbacks.
/// </summary>
sealed class VideoRenderer : IVideoRenderer, IDisposable
{
  #region Init

  /// <summary>
  /// Initializes a new instance of the <see cref="VideoRenderer"/> class.
  /// </summary>
  /// <param name="subscriptions">Image subscriptions</param>
  /// <param name="imageConverterReference">Converter reference</param>
  /// <param name="videoFrameMetadataProvider">Metadata provider</param>
  internal VideoRenderer(ImageSourceSubscriptions subscriptions,
      IReadOnlyReference<VideoFrameToImageDataConverter> imageConverterReference,
      IVideoFrameMetadataProvider videoFrameMetadataProvider)
  {
    Verify.Argument.IsNotNull(subscriptions);
    Verify.Argument.IsNotNull(imageConverterReference);

    // The converter reference is copied so that the renderer owns a reference of its own; the
    // catch releases whatever was created before a failure.
    try
    {
      Subscriptions = subscriptions;
      VideoFrameMetadataProvider = videoFrameMetadataProvider;
      _imageConverterReference = imageConverterReference.Copy();
      ImageConverter = _imageConverterReference.Value ??
          throw new ArgumentException("Must be non-empty reference.", nameof(imageConverterReference));

      ImageDataReference = new Reference<ImageData>();
      MetadataContainer = new MetadataContainer();
    }
    catch
    {
      ImageDataReference?.Dispose();
      _imageConverterReference?.Dispose();
      throw;
    }
  }

  #endregion

  #region Properties

  private ImageSourceSubscriptions Subscriptions { get; }

  private VideoFrameToImageDataConverter ImageConverter { get; }

  private Reference<ImageData> ImageDataReference { get; }

  private MetadataContainer MetadataContainer { get; }

  private IVideoFrameMetadataProvider? VideoFrameMetadataProvider { get; }

  #endregion

  #region Methods

  /// <summary>
  /// Converts a frame to image data and publishes it to subscribers.
  /// </summary>
  /// <param name="packetInfo">A <see cref="IPacketInfo"/> of the frame.</param>
  /// <param name="frame">A <see cref="VideoFrame"/> to render.</param>
  public void RenderFrame(IPacketInfo packetInfo, VideoFrame frame)
  {
    Verify.Argument.IsNotNull(packetInfo);
    Verify.Argument.IsNotNull(frame);
    Verify.State.IsNotDisposed(this, IsDisposed);

    // Without subscribers the frame is not converted at all, which saves the conversion cost.
    if (!Subscriptions.HasSubscribers)
      return;

    // If conversion fails, the frame is silently dropped.
    if (!ImageConverter.TryConvert(frame, ImageDataReference, null))
      return;

    try
    {
      VideoFrameMetadataProvider?.FillMetadata(MetadataContainer, packetInfo, frame);

      Subscriptions.Publish(ImageDataReference, MetadataContainer);
      // The container is reset after each publish so that one frame's metadata never leaks into
      // the next, since the container is reused.
      MetadataContainer.Reset(true);
    }
    finally
    {
      // Unreferencing always runs, even if publishing throws, so the reused reference holds no
      // image between frames.
      ImageDataReference.UnreferenceValue();
    }
  }

  #endregion

  #region IDisposable Members

  /// <summary>
  /// Gets a flag that indicates whether the current instance is disposed.
  /// </summary>
  public bool IsDisposed { get; private set; }

  /// <summary>
  /// Releases all resources used by the current instance.
  /// </summary>
  public void Dispose()
  {
    if (IsDisposed)
      return;

    ImageDataReference.Dispose();
    _imageConverterReference.Dispose();

    IsDisposed = true;
  }

  #endregion

  #region Data

  readonly Reference<VideoFrameToImageDataConverter> _imageConverterReference;

  #endregion
}

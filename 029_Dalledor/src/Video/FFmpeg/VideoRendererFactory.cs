using Dalledor.FFmpeg;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.FFmpeg;

namespace Dalledor.Video.FFmpeg;

/// <summary>
/// Represents a factory that creates video frame renderers.
/// </summary>
sealed class VideoRendererFactory : IFactory<IVideoRenderer>, IDisposable
{
  #region Init

  /// <summary>
  /// Initializes a new instance of the <see cref="VideoRendererFactory"/> class.
  /// </summary>
  /// <param name="imageDataAllocatorReference">Image data allocator reference</param>
  /// <param name="videoFrameMetadataProvider">Video frame metadata provider</param>
  /// <param name="services">Services</param>
  public VideoRendererFactory(
      IReadOnlyReference<IImageDataAllocator>? imageDataAllocatorReference = null,
      IVideoFrameMetadataProvider? videoFrameMetadataProvider = null,
      IImageSourceServices? services = null)
  {
    // On failure every reference created so far is released before the exception is rethrown.
    try
    {
      _allocatorReference = CreateOrCopy(imageDataAllocatorReference);
      VideoFrameMetadataProvider = videoFrameMetadataProvider;
      Subscriptions = new ImageSourceSubscriptions(_allocatorReference.Value);

      if (services is not null)
        _imageDataFormatPicker = new DelegatedImageDataFormatPicker(services);

      _imageConverterReference = Reference.FromInstance(
          new VideoFrameToImageDataConverter(_allocatorReference.Value, _imageDataFormatPicker));
    }
    catch
    {
      _allocatorReference?.Dispose();
      _imageConverterReference?.Dispose();

      throw;
    }
  }

  #endregion

  #region Methods

  /// <summary>
  /// A given allocator reference is copied only when it holds a value; otherwise a new allocator is
  /// made whose alignment is raised to at least the CPU maximum.
  /// </summary>
  private static Reference<IImageDataAllocator> CreateOrCopy(
      IReadOnlyReference<IImageDataAllocator>? imageDataAllocatorReference = null)
  {
    if (imageDataAllocatorReference is not null && imageDataAllocatorReference.HasValue)
      return imageDataAllocatorReference.Copy();

    var parameters = new ImageDataAllocatorParameters();

    int maxAlign = Cpu.MaxAlign;
    if (parameters.Align < maxAlign)
      parameters.Align = maxAlign;

    return Reference.Create(ImageDataAllocator.CreateValueSource(parameters));
  }

  #endregion

  #region Properties

  private IVideoFrameMetadataProvider? VideoFrameMetadataProvider { get; }

  /// <summary>
  /// Gets image subscription.
  /// </summary>
  public ImageSourceSubscriptions Subscriptions { get; }

  /// <summary>
  /// Gets and sets flags that define video frame conversion flags.
  /// </summary>
  public VideoFrameToImageDataFlags VideoFrameConversionFlags
  {
    // After disposal the value is gone, so the getter reports None and the setter throws.
    get => _imageConverterReference.Value?.Flags ?? VideoFrameToImageDataFlags.None;
    set
    {
      var converter = _imageConverterReference.Value ??
          throw new ObjectDisposedException(nameof(VideoRendererFactory));
      converter.Flags = value;
    }
  }

  #endregion

  #region IFactory Members

  /// <summary>
  /// Creates instance of <see cref="IVideoRenderer"/>.
  /// </summary>
  /// <returns>Video renderer.</returns>
  public IVideoRenderer Create()
  {
    Verify.State.IsNotDisposed(this, IsDisposed);

    // All renderers share the factory's subscriptions and converter; each takes its own copy of
    // the converter reference.
    return new VideoRenderer(Subscriptions, _imageConverterReference, VideoFrameMetadataProvider);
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

    _allocatorReference.Dispose();
    _imageConverterReference.Dispose();
    _imageDataFormatPicker?.Dispose();

    IsDisposed = true;
  }

  #endregion

  #region Data

  readonly Reference<IImageDataAllocator> _allocatorReference;
  readonly Reference<VideoFrameToImageDataConverter> _imageConverterReference;
  readonly DelegatedImageDataFormatPicker? _imageDataFormatPicker;

  #endregion

  #region DelegatedImageDataFormatPicker

  /// <summary>
  /// Forwards to whichever picker the services publish and, until one arrives, falls back to the
  /// default FFmpeg mapping.
  /// </summary>
  private sealed class DelegatedImageDataFormatPicker :
      IImageDataFormatPicker, IServiceObserver<IImageDataFormatPicker>, IDisposable
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DelegatedImageDataFormatPicker"/> class.
    /// </summary>
    /// <param name="services">A <see cref="IImageSourceServices"/>.</param>
    public DelegatedImageDataFormatPicker(IImageSourceServices services)
    {
      _subscription = services.Subscribe((IServiceObserver<IImageDataFormatPicker>)this);
    }

    /// <summary>
    /// Converts a FFmpeg pixel format to an image data format adjusting the input pixel format if necessary.
    /// </summary>
    /// <param name="pixelFormat">A input/output <see cref="PixelFormat"/>.</param>
    /// <returns>An <see cref="ImageDataFormat"/>.</returns>
    public ImageDataFormat PickImageDataFormat(ref PixelFormat pixelFormat)
    {
      // The field is read once into a local, so a concurrent Observe cannot swap the picker
      // between the null check and the call.
      var imageDataFormatPicker = _imageDataFormatPicker;
      if (imageDataFormatPicker is not null)
        return imageDataFormatPicker.PickImageDataFormat(ref pixelFormat);

      return Imaging.FFmpeg.Utility.PickImageDataFormat(ref pixelFormat);
    }

    void IServiceObserver<IImageDataFormatPicker>.Observe(IImageDataFormatPicker service)
    {
      _imageDataFormatPicker = service;
    }

    public void Dispose()
    {
      if (_subscription is not null)
      {
        _subscription.Dispose();
        _subscription = null;
      }
    }

    IImageDataFormatPicker? _imageDataFormatPicker;
    IDisposable? _subscription;
  }

  #endregion
}

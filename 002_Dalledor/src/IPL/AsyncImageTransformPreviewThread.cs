using System.Threading;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;
using Size = Dalledor.Primitives.Size;

namespace Dalledor.IPL;

/// <summary>
/// Represents a thread that performs asynchronous image transformation 
/// using the specified parameters and provides generated images to its subscribers.
/// </summary>
public class AsyncImageTransformPreviewThread
    : IDisposable
{
    /// <summary>
    /// Background thread, so a thread left running does not keep the process alive.
    /// </summary>
    private readonly Thread _thread;
    /// <summary>
    /// Source image handed over while a transform is running; taken into _current when that
    /// transform finishes.
    /// </summary>
    private readonly Reference<ImageData> _next;
    /// <summary>
    /// Source image being transformed; the worker reads it outside the lock, so callers replace it
    /// only while _isTransforming is false.
    /// </summary>
    private readonly Reference<ImageData> _current;
    private readonly ImageSourceSubscriptions _imageSubscriptions;
    private readonly MetadataContainer _frameMetadata;
    private ImageTransformResult _transformResult;
    private Size _sourceImageSize;
    private Size _transformedImageSize;
    /// <summary>
    /// True from the moment the worker takes a job until it re-locks afterwards; while true,
    /// UpdateSourceImage must not touch _current.
    /// </summary>
    private bool _isTransforming;
    /// <summary>
    /// Bumped under SyncRoot on every change that needs a new render; the worker compares it with
    /// the version it last rendered to decide whether to wait.
    /// </summary>
    private int _version;
    private bool _previewOriginal;

    /// <summary>
    /// Occurs when the <see cref="SourceImageSize"/> property value changed.
    /// </summary>
    public event EventHandler? SourceImageSizeChanged;

    /// <summary>
    /// Raised the <see cref="SourceImageSizeChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnSourceImageSizeChanged(EventArgs e)
    {
        SourceImageSizeChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the <see cref="TransformedImageSize"/> property value changed.
    /// </summary>
    public event EventHandler? TransformedImageSizeChanged;

    /// <summary>
    /// Raised the <see cref="TransformedImageSizeChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnTransformedImageSizeChanged(EventArgs e)
    {
        TransformedImageSizeChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Occurs when the <see cref="TransformResult"/> property value changed.
    /// </summary>
    public event EventHandler? TransformResultChanged;

    /// <summary>
    /// Raised the <see cref="TransformResultChanged"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnTransformResultChanged(EventArgs e)
    {
        TransformResultChanged?.Invoke(this, e);
    }

    private object SyncRoot { get; } = new object();

    /// <summary>
    /// Initializes a new instance of the <see cref="AsyncImageTransformPreviewThread"/> class using the specified
    /// image data allocator and parameters provider.
    /// </summary>
    /// <param name="imageDataAllocator">The <see cref="IImageDataAllocator"/> instance that allocates and manages image data objects.</param>
    /// <param name="parametersProvider">The <see cref="IParametersProvider{T}"/> instance that provides parameters for image transformations.</param>
    public AsyncImageTransformPreviewThread(
        IImageDataAllocator imageDataAllocator,
        IParametersProvider<ImageTransformParameters> parametersProvider)
    {
        Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));
        Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

        ImageDataAllocator = imageDataAllocator;
        ParametersProvider = parametersProvider;
        _imageSubscriptions = new ImageSourceSubscriptions(imageDataAllocator);
        _frameMetadata = new MetadataContainer();
        _next = new Reference<ImageData>();
        _current = new Reference<ImageData>();
        _thread = new Thread(ThreadProc)
        {
            Name = "Image Transform Preview Thread",
            IsBackground = true,
        };
        // Stays InvalidConfiguration (no parameters applied yet) until the first transform finishes.
        _transformResult = ImageTransformResult.InvalidConfiguration;
        ParametersProvider.ParametersChanged += OnParametersChanged;
        // If the thread cannot start, the handler is removed again so the provider does not hold
        // an object that will never work.
        try
        {
            _thread.Start();
        }
        catch
        {
            ParametersProvider.ParametersChanged -= OnParametersChanged;
            throw;
        }
    }

    /// <summary>
    /// Gets the allocator of the image data objects.
    /// </summary>
    [NotNull]
    private IImageDataAllocator ImageDataAllocator { get; }

    /// <summary>
    /// Gets the provider of the image transformation parameters.
    /// </summary>
    [NotNull]
    private IParametersProvider<ImageTransformParameters> ParametersProvider { get; }

    /// <summary>
    /// Gets the <see cref="IImageSourceImages"/> instance that contains images produced by this thread.
    /// </summary>
    [NotNull]
    public IImageSourceImages Images => _imageSubscriptions;

    /// <summary>
    /// Gets or sets whether this thread should produce the original or transformed image or not.
    /// </summary>
    public bool PreviewOriginal
    {
        get => _previewOriginal;
        // The unlocked comparison skips taking the lock when nothing changes; it is repeated under
        // the lock because another thread may have set it in between.
        set
        {
            if (_previewOriginal != value)
            {
                Monitor.Enter(SyncRoot);
                try
                {
                    if (IsDisposed)
                    {
                        return;
                    }
                    if (_previewOriginal != value)
                    {
                        _previewOriginal = value;
                        _version++;
                    }
                    // Wakes the worker so the preview switches between original and transformed
                    // without waiting for a new frame.
                    Monitor.Pulse(SyncRoot);
                }
                finally
                {
                    Monitor.Exit(SyncRoot);
                }
            }
        }
    }

    /// <summary>
    /// Gets the size of the source image.
    /// </summary>
    public Size SourceImageSize
    {
        get => _sourceImageSize;
        // Set from the worker thread, so SourceImageSizeChanged, like the other change events, is
        // raised on that thread.
        private set
        {
            if (_sourceImageSize != value)
            {
                _sourceImageSize = value;
                OnSourceImageSizeChanged(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Gets the size of the transformed image.
    /// </summary>
    public Size TransformedImageSize
    {
        get => _transformedImageSize;
        private set
        {
            if (_transformedImageSize != value)
            {
                _transformedImageSize = value;
                OnTransformedImageSizeChanged(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Gets a <see cref="ImageTransformResult"/> enumeration value that describes the result 
    /// of the transformation of the source image.
    /// </summary>
    public ImageTransformResult TransformResult
    {
        get => _transformResult;
        private set
        {
            if (_transformResult != value)
            {
                _transformResult = value;
                OnTransformResultChanged(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Raised when the value of <see cref="IParametersProvider{T}.Parameters"/> changes.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
    private void OnParametersChanged(object? sender, EventArgs e)
    {
        Monitor.Enter(SyncRoot);
        try
        {
            if (IsDisposed)
            {
                return;
            }
            // Any parameter change invalidates the last render even when the image has not
            // changed.
            _version++;
            Monitor.Pulse(SyncRoot);
        }
        finally
        {
            Monitor.Exit(SyncRoot);
        }
    }

    /// <summary>
    /// Provides a source image to be transformed by this thread.
    /// </summary>
    /// <param name="imageData">An <see cref="IReadOnlyReference{T}"/> object that contains 
    /// the value of the source image.</param>
    /// <param name="force">Determines whether the specified image data is necessary to 
    /// be preserved should the producing of specified image data is frozen for any reason.</param>
    /// <returns><see langword="true"/> if specified image data successfully passed to be processed
    /// by this thread; otherwise, <see langword="false"/> when it is frozen for any reason.</returns>
    public bool UpdateSourceImage(IReadOnlyReference<ImageData> imageData, bool force)
    {
        Monitor.Enter(SyncRoot);
        try
        {
            if (IsDisposed)
            {
                return false;
            }
            // While busy, a non-forced frame is dropped and false returned; a forced one replaces
            // any frame already queued in _next, so only the newest waits.
            if (_isTransforming)
            {
                if (force)
                {
                    _version++;
                    imageData.CopyTo(_next);
                    return true;
                }
                return false;
            }
            // Only safe here because the worker is idle and does not read _current.
            imageData.CopyTo(_current);
            _version++;
            Monitor.Pulse(SyncRoot);
            return true;
        }
        finally
        {
            Monitor.Exit(SyncRoot);
        }
    }

    /// <summary>
    /// Provides a thread that processes incoming source images and produces the transformed ones.
    /// </summary>
    private void ThreadProc()
    {
        // True while subscribers last received an empty image, so an empty frame is published only
        // once after real ones.
        var clear = true;
        var version = 0;
        var factory = new ImageTransformer(ParametersProvider);

        using var transformed = new Reference<ImageData>();
        using var original = new Reference<ImageData>();
        while (true)
        {
            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                {
                    return;
                }
                if (_version == version)
                {
                    // The version is checked before waiting, so a change made while the worker was
                    // busy is handled at once instead of being missed.
                    Monitor.Wait(SyncRoot);
                    if (IsDisposed)
                    {
                        return;
                    }
                }
                if (_next.HasValue)
                {
                    _next.MoveTo(_current);
                }
                // The version is taken together with the queued frame, so a later change is seen
                // as newer than this render.
                version = _version;
                _isTransforming = true;
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
            // With no source image, one empty image is published to clear the preview, then the
            // worker goes back to waiting.
            if (!_current.HasValue)
            {
                if (!clear)
                {
                    transformed.UnreferenceValue();
                    _imageSubscriptions.Publish(transformed, _frameMetadata);
                    clear = true;
                }
                Monitor.Enter(SyncRoot);
                try
                {
                    _isTransforming = false;
                    continue;
                }
                finally
                {
                    Monitor.Exit(SyncRoot);
                }
            }
            // Raised on the worker thread, outside the lock.
            SourceImageSize = _current.Value.Size;

            // Runs without the lock so callers can queue frames and change parameters while it
            // works.
            var status = factory.Transform(_current.Value, transformed, ImageDataAllocator);
            TransformResult = status;
            if (status is ImageTransformResult.Success)
            {
                try
                {
                    Monitor.Enter(SyncRoot);
                    try
                    {
                        _isTransforming = false;
                        if (IsDisposed)
                        {
                            return;
                        }
                        // A result is published only if nothing changed while it rendered;
                        // otherwise it is thrown away and the loop renders again with the newest
                        // input.
                        var sameVersion = version == _version;
                        if (_next.HasValue)
                        {
                            _next.MoveTo(_current);
                            sameVersion = false;
                        }
                        if (!sameVersion)
                        {
                            // continue still passes through both finally blocks, so the lock is
                            // released and the transformed reference dropped.
                            continue;
                        }
                        if (_previewOriginal)
                        {
                            _current.CopyTo(original);
                        }
                    }
                    finally
                    {
                        Monitor.Exit(SyncRoot);
                    }
                    // With PreviewOriginal, the current source is shown, even though a transform
                    // has just been computed.
                    _imageSubscriptions.Publish(original.HasValue ? original : transformed, _frameMetadata);
                    TransformedImageSize = transformed.Value.Size;
                }
                finally
                {
                    transformed.UnreferenceValue();
                    original.UnreferenceValue();
                }
                continue;
            }
            // On any result other than Ok, the untransformed source is published so the preview
            // still shows the frame.
            _current.CopyTo(transformed);
            try
            {
                Monitor.Enter(SyncRoot);
                try
                {
                    _isTransforming = false;
                    if (IsDisposed)
                    {
                        return;
                    }
                    if (_next.HasValue)
                    {
                        _next.MoveTo(_current);
                    }
                }
                finally
                {
                    Monitor.Exit(SyncRoot);
                }
                _imageSubscriptions.Publish(transformed, _frameMetadata);
                TransformedImageSize = transformed.Value.Size;
            }
            finally
            {
                transformed.UnreferenceValue();
            }
        }
    }

    #region IDisposable

    /// <summary>
    /// Gets whether this object is disposed or not.
    /// </summary>
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Releases resources used by this object.
    /// </summary>
    public void Dispose()
    {
        // Unsubscribes first so no new parameter change arrives while the worker is stopping.
        if (!IsDisposed)
        {
            ParametersProvider.ParametersChanged -= OnParametersChanged;
            Monitor.Enter(SyncRoot);
            try
            {
                if (IsDisposed)
                {
                    return;
                }
                // Set under the lock, with a pulse, so a waiting worker wakes, sees the flag and
                // returns.
                IsDisposed = true;
                Monitor.Pulse(SyncRoot);
            }
            finally
            {
                Monitor.Exit(SyncRoot);
            }
            // Waits for the worker before the shared references are disposed, so it is never using
            // them when they are released.
            _thread.Join();
            _next.Dispose();
            _current.Dispose();
        }
    }

    #endregion
}

using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

/// <summary>
/// Provides access to the underlying <c>AVHWFramesContext</c>
/// and a reference-counted <c>AVBufferRef</c> containing it.
/// </summary>
public unsafe partial class HardwareFramesContext : DisposableBase
{
    private AVBufferRef* _bufferRef;
    private int _initialPoolSize;
    private int _frameWidth;
    private int _frameHeight;
    private PixelFormat _pixelFormat;
    private PixelFormat _softwarePixelFormat;

    internal unsafe HardwareFramesContext(AVBufferRef* bufferRef)
    {
        _bufferRef = bufferRef;

        // Settings are copied into fields at construction; the setters below change only these
        // copies, not the native context, until they are written back.
        Pointer = (AVHWFramesContext*) bufferRef->data;
        Class = Library.ClassesLookup.GetRequiredWrapper(Pointer->av_class);
        _initialPoolSize = Pointer->initial_pool_size;
        _frameWidth = Pointer->width;
        _frameHeight = Pointer->height;
        _pixelFormat = (PixelFormat) Pointer->format;
        _softwarePixelFormat = (PixelFormat) Pointer->sw_format;
    }
        
    internal AVBufferRef* BufferReference => _bufferRef;

    internal AVHWFramesContext* Pointer { get; }

    /// <summary>
    /// Gets the class of the current frames context.
    /// </summary>
    public Class Class { get; }

    /// <summary>
    /// Gets or sets the initial size of the frame pool.
    /// </summary>
    /// <exception cref="InvalidOperationException">Can only be changed before
    /// initialization.</exception>
    public int InitialPoolSize
    {
        get => _initialPoolSize;
        set
        {
            // Order of checks: argument range first, then disposal, then initialization state, so
            // a negative value throws ArgumentException even on a disposed context.
            Verify.Argument.IsNotNegative(value, nameof(value));
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsInitialized, "Can only be changed before initialization.");

            _initialPoolSize = value;
        }
    }

    /// <summary>
    /// Gets or sets the frame width.
    /// </summary>
    /// <exception cref="InvalidOperationException">Can only be changed before
    /// initialization.</exception>
    public int FrameWidth
    {
        get => _frameWidth;
        set
        {
            // Zero passes, so a zero width is accepted here; any rejection is left to the native
            // side.
            Verify.Argument.IsNotNegative(value, nameof(value));
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsInitialized, "Can only be changed before initialization.");

            _frameWidth = value;
        }
    }

    /// <summary>
    /// Gets or sets the frame height.
    /// </summary>
    /// <exception cref="InvalidOperationException">Can only be changed before
    /// initialization.</exception>
    public int FrameHeight
    {
        get => _frameHeight;
        set
        {
            Verify.Argument.IsNotNegative(value, nameof(value));
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsInitialized, "Can only be changed before initialization.");

            _frameHeight = value;
        }
    }

    /// <summary>
    /// Gets or sets the pixel format of the frames that will be allocated in this context.
    /// </summary>
    /// <exception cref="InvalidOperationException">Can only be changed before
    /// initialization.</exception>
    public PixelFormat PixelFormat
    {
        get => _pixelFormat;
        set
        {
            // Pixel formats get no range check, unlike the size setters; only disposal and
            // initialization state are checked.
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsInitialized, "Can only be changed before initialization.");

            _pixelFormat = value;
        }
    }

    /// <summary>
    /// Gets or sets the software pixel format of the frames that will be allocated in this context.
    /// </summary>
    /// <exception cref="InvalidOperationException">Can only be changed before
    /// initialization.</exception>
    public PixelFormat SoftwarePixelFormat
    {
        get => _softwarePixelFormat;
        set
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsFalse(IsInitialized, "Can only be changed before initialization.");

            _softwarePixelFormat = value;
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is initialized.
    /// </summary>
    public bool IsInitialized { get; private set; }
}

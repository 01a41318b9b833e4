using Dalledor.Imaging.Png.Native;
using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Represents the PNG context.
/// </summary>
public abstract unsafe partial class Context : IDisposable
{
    /// <summary>
    /// libpng state for this context. Derived classes create and destroy it.
    /// </summary>
    private protected png_struct* _png;
    private protected png_info* _info;
    /// <summary>
    /// A weak handle, so the handle alone does not keep the context alive and the finalizer can
    /// still run.
    /// </summary>
    private GCHandle _this;

    private protected Context()
    {
        // The handle is allocated once here and freed only in Dispose(bool).
        _this = GCHandle.Alloc(this, GCHandleType.Weak);
    }

    ~Context()
    {
        // Runs only if Dispose() was not called, because Dispose() suppresses finalization.
        Dispose(false);
    }

    /// <summary>
    /// Gets the width of the image, that has been read, or will be written.
    /// </summary>
    public uint Width => GetValueOrDefault(libpng.png_get_image_width, default);

    /// <summary>
    /// Gets the height of the image, that has been read, or will be written.
    /// </summary>
    public uint Height => GetValueOrDefault(libpng.png_get_image_height, default);

    /// <summary>
    /// Gets the bit depth of the image, that has been read, or will be written.
    /// </summary>
    public byte BitDepth => GetValueOrDefault(libpng.png_get_bit_depth, default);

    /// <summary>
    /// Gets the color type of the image, that has been read, or will be written.
    /// </summary>
    public ColorType ColorType => (ColorType)GetValueOrDefault(libpng.png_get_color_type, default);

    /// <summary>
    /// Gets the interlace type of the image, that has been read, or will be written.
    /// </summary>
    public InterlaceType InterlaceType => (InterlaceType)GetValueOrDefault(libpng.png_get_interlace_type, default);

    /// <summary>
    /// Gets the compression type of the image, that has been read, or will be written.
    /// </summary>
    public CompressionType CompressionType => (CompressionType)GetValueOrDefault(libpng.png_get_compression_type, default);

    /// <summary>
    /// Gets the filter type of the image, that has been read, or will be written.
    /// </summary>
    public FilterType FilterType => (FilterType)GetValueOrDefault(libpng.png_get_filter_type, default);

    /// <summary>
    /// Called when an error of reading or writing occurs.
    /// </summary>
    /// <param name="message">Error description.</param>
    /// <exception cref="LibPngException">
    /// Always thrown when an error occurs. Use <see cref="Reset"/> method
    /// to clear the state and continue.
    /// </exception>
    protected internal virtual void OnError(string message) => throw new LibPngException(message);

    /// <summary>
    /// Gets the <see cref="GCHandle"/> that refers to the context.
    /// libpng uses callbacks mechanism to handle running data off-memory
    /// and there is no way to pass any user data without GCHandles.
    /// </summary>
    private protected void* ThisPointer => (void*)GCHandle.ToIntPtr(_this);

    /// <summary>
    /// Gets a value indicating whether the current instance is disposed.
    /// </summary>
    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Releases the encoder to its initial state.
    /// </summary>
    public abstract void Reset();

    /// <summary>
    /// Derived classes throw unless their state allows transformation setup.
    /// </summary>
    private protected abstract void RequiresTransformationSetupState();

    /// <summary>
    /// Releases all managed and unmanaged resources that the encoder uses.
    /// </summary>
    /// <param name="disposing">Value indicating whether the method was called explicitly rather than by the runtime from inside of its finalizer.</param>
    protected virtual void Dispose(bool disposing)
    {
        // Freed on both the explicit and the finalizer path. After this, ThisPointer no longer
        // resolves to the context.
        _this.Free();
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    public void Dispose()
    {
        // A second call does nothing, so the handle is never freed twice.
        if (this.IsDisposed)
        {
            return;
        }

        Dispose(true);

        GC.SuppressFinalize(this);
        // Set only after Dispose(true) returns. If it throws, the instance is not marked disposed.
        this.IsDisposed = true;
    }
}

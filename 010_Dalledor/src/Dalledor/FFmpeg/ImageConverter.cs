using System.ComponentModel;
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

/// <summary>
/// Provides methods for performing image rescaling and pixel format conversion.
/// </summary>
public partial class ImageConverter : DisposableBase, IPointerProvider, IOptionsContainer
{
    /// <summary>
    /// Number of plane pointers passed to the scaler for one image.
    /// </summary>
    private const int NUM_IMAGE_DATA_POINTERS = 4;

    /// <summary>
    /// Null until AllocateContext is called, and again after disposal; the interface pointer and
    /// Class reflect that state.
    /// </summary>
    private unsafe SwsContext* _context;

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageConverter"/> class.
    /// </summary>
    public ImageConverter()
    {
        Options = new ObjectOptions(this);
        Children = new ChildObjects(this, (InstanceLookupDelegate?)null);
    }

    /// <summary>
    /// Gets or sets specific scaler configuration options.
    /// </summary>
    /// <remarks>This value can be changed at any time.</remarks>
    public ScaleFlags ScaleFlags { get; set; }

    unsafe void* IPointerProvider.Pointer => _context;

    /// <inheritdoc/>
    public Class? Class => GetClass();

    /// <inheritdoc/>
    public ObjectOptions Options { get; }
        
    /// <inheritdoc/>
    public ChildObjects Children { get; }

    /// <summary>
    /// Allocates an instance of <see cref="SwsContext"/>.
    /// </summary>
    /// <exception cref="OutOfMemoryException">Not enough memory for creating
    /// a new <see cref="SwsContext"/>.</exception>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public unsafe void AllocateContext()
    {
        Verify.State.IsNotDisposed(this, IsDisposed);
        // Frees any previous context first, so calling this again replaces the context without
        // leaking the old one.
        FreeContext();
        _context = Allocator.AllocateSwsContext();
    }

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
        // Native memory is released for both disposal and finalization, since the scaling context
        // is owned only by this instance.
        FreeContext();
    }
}

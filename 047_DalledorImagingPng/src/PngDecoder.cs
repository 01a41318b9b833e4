using Dalledor.Imaging.Png.Native;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Enables decoding of Portable Network Graphics (PNG) images stored either in streams or in memory buffers.
/// </summary>
public sealed unsafe partial class PngDecoder : Context
{
    GCHandle _inputHandle;

    /// <summary>
    /// Gets the current state of the decoder.
    /// </summary>
    public PngDecoderState State { get; private set; } = PngDecoderState.InputRequired;
}

public sealed unsafe partial class PngDecoder
{
    /// <summary>
    /// Transformations can be set up only in ReadyToStart.
    /// </summary>
    private protected override void RequiresTransformationSetupState()
    {
        Verify.State.IsTrue(this.State == PngDecoderState.ReadyToStart, "Invalid state.");
    }

    /// <summary>
    /// Releases the decoder to its initial state.
    /// </summary>
    public override void Reset()
    {
        // Nothing has been allocated in these states, so there is nothing to release.
        switch (State)
        {
            case PngDecoderState.Disposed:
            case PngDecoderState.InputRequired:
                return;
            default:
                break;
        }

        DestroyReadStruct();

        // GCHandle.Free throws on a handle that is not allocated, so each free is guarded.
        if (_inputHandle.IsAllocated)
        {
            _inputHandle.Free();
        }

        // The decoder is reusable after this point. Dispose leaves it in Disposed instead.
        this.State = PngDecoderState.InputRequired;
    }

    /// <summary>
    /// Releases all managed and unmanaged resources that the decoder uses.
    /// </summary>
    /// <param name="disposing">Value indicating whether the method was called explicitly rather than by the runtime from inside of its finalizer.</param>
    protected override void Dispose(bool disposing)
    {
        // The read struct is destroyed before base.Dispose frees the handle that its callbacks
        // receive.
        DestroyReadStruct();

        if (_inputHandle.IsAllocated)
        {
            _inputHandle.Free();
        }

        this.State = PngDecoderState.Disposed;
        base.Dispose(disposing);
    }
}

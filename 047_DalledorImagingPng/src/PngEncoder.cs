using Dalledor.Imaging.Png.Native;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Png;

/// <summary>
/// Enables encoding of Portable Network Graphics (PNG) images.
/// </summary>
public sealed unsafe partial class PngEncoder : Context
{
    GCHandle _inputHandle;

    /// <summary>
    /// Gets the current state of the encoder.
    /// </summary>
    public PngEncoderState State { get; private set; }
}

public sealed unsafe partial class PngEncoder
{
    /// <summary>
    /// Transformations can be set up only in Configuration.
    /// </summary>
    private protected override void RequiresTransformationSetupState()
    {
        Verify.State.IsTrue(this.State == PngEncoderState.Configuration, "Invalid state.");
    }

    /// <summary>
    /// Releases the encoder to its initial state.
    /// </summary>
    public override void Reset()
    {
        // Nothing has been allocated in these states, so there is nothing to release.
        switch (State)
        {
            case PngEncoderState.Disposed:
            case PngEncoderState.OutputRequired:
                return;
            default:
                break;
        }

        DestroyWriteStruct();

        // GCHandle.Free throws on a handle that is not allocated, so each free is guarded.
        if (_inputHandle.IsAllocated)
        {
            _inputHandle.Free();
        }

        // The encoder is reusable after this point. Dispose leaves it in Disposed instead.
        State = PngEncoderState.OutputRequired;
    }

    /// <summary>
    /// Releases all managed and unmanaged resources that the encoder uses.
    /// </summary>
    /// <param name="disposing">Value indicating whether the method was called explicitly rather than by the runtime from inside of its finalizer.</param>
    protected override void Dispose(bool disposing)
    {
        // The write struct is destroyed before base.Dispose frees the handle that its callbacks
        // receive.
        DestroyWriteStruct();

        if (_inputHandle.IsAllocated)
        {
            _inputHandle.Free();
        }

        State = PngEncoderState.Disposed;
        base.Dispose(disposing);
    }
}

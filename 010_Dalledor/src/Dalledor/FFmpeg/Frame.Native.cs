using FFmpeg;

namespace Dalledor.FFmpeg;

// The frame operations over libavutil's reference-counted AVFrame. A "To" method writes into the
// frame it is given; a "From" method writes into this frame.
public unsafe partial class Frame
{
    /// <summary>
    /// Makes <paramref name="destination"/> a new reference to this frame's data, dropping what it held.
    /// </summary>
    internal void CopyReferenceTo(AVFrame* destination)
    {
        var frame = SafeGetPointer();
        lib.avutil.av_frame_unref(destination);
        Library.ThrowOnError(lib.avutil.av_frame_ref(destination, frame));
    }

    /// <summary>
    /// Hands this frame's reference over to <paramref name="destination"/>; this frame is left blank.
    /// </summary>
    internal void MoveReferenceTo(AVFrame* destination)
    {
        var frame = SafeGetPointer();
        lib.avutil.av_frame_unref(destination);
        lib.avutil.av_frame_move_ref(destination, frame);
    }

    /// <summary>
    /// Makes this frame a new reference to <paramref name="source"/>'s data.
    /// </summary>
    internal void CopyReferenceFrom(AVFrame* source)
    {
        var frame = SafeGetPointer();
        lib.avutil.av_frame_unref(frame);
        Library.ThrowOnError(lib.avutil.av_frame_ref(frame, source));
    }

    /// <summary>
    /// Takes over <paramref name="source"/>'s reference; the source is left blank.
    /// </summary>
    internal void MoveReferenceFrom(AVFrame* source)
    {
        var frame = SafeGetPointer();
        lib.avutil.av_frame_unref(frame);
        lib.avutil.av_frame_move_ref(frame, source);
    }

    internal void CopyPropertiesTo(AVFrame* destination)
        => Library.ThrowOnError(lib.avutil.av_frame_copy_props(destination, SafeGetPointer()));

    internal void CopyDataTo(AVFrame* destination)
        => Library.ThrowOnError(lib.avutil.av_frame_copy(destination, SafeGetPointer()));

    internal void TransferDataTo(AVFrame* destination)
        => Library.ThrowOnError(lib.avutil.av_hwframe_transfer_data(destination, SafeGetPointer(), 0));

    /// <summary>
    /// Drops the references to the buffers and resets the fields, so the frame can be decoded into again.
    /// </summary>
    public void Unreference() => lib.avutil.av_frame_unref(SafeGetPointer());

    protected virtual void Dispose(bool disposing)
    {
        var frame = _frame;
        _frame = null;

        if (_ownsPointer && frame != null)
            lib.avutil.av_frame_free(&frame);
    }
}

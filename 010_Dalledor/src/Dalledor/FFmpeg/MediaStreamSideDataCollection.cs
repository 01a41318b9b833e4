/*
 * Exposes the side data array of one media stream through the base collection, reading the count
 * and array pointer live from the native AVStream on each access. A stream with no native pointer
 * behaves as empty: Count is 0 and Pointer is null.
 */
using FFmpeg;

namespace Dalledor.FFmpeg;

public partial class MediaStreamSideDataCollection : PacketSideDataCollectionBase
{
    internal MediaStreamSideDataCollection(MediaStream stream)
    {
        Stream = stream;
    }

    private MediaStream Stream { get; }

    public override unsafe int Count
    {
        get
        {
            var stream = Stream.Pointer;
            if (stream == null)
            {
                return 0;
            }

            return stream->nb_side_data;
        }
    }

    /// <summary>
    /// Unlike Count, this getter first throws if the owning FormatContext is disposed, since the
    /// stream lives inside that context.
    /// </summary>
    internal override unsafe AVPacketSideData* Pointer
    {
        get
        {
            Verify.State.IsNotDisposed(Stream.FormatContext, Stream.FormatContext.IsDisposed,
                "Associated " + nameof(FormatContext) + " is disposed.");

            var stream = Stream.Pointer;
            if (stream == null)
            {
                return null;
            }

            return stream->side_data;
        }
    }
}

using FFmpeg;

namespace Dalledor.FFmpeg;

// Conversion of an image between pixel formats and sizes by libswscale: the scaling context is
// (re)made for the formats and sizes at hand (sws_getCachedContext), then the planes are scaled
// (sws_scale). False when swscale cannot convert between the two.
public partial class ImageConverter
{
    public unsafe bool TryConvert(
        PixelFormat fromPixelFormat, int fromWidth, int fromHeight, byte** fromData, int* fromStrides,
        PixelFormat toPixelFormat, int toWidth, int toHeight, byte** toData, int* toStrides)
    {
        Verify.State.IsNotDisposed(this, IsDisposed);

        _context = lib.swscale.sws_getCachedContext(_context,
            fromWidth, fromHeight, (AVPixelFormat)fromPixelFormat,
            toWidth, toHeight, (AVPixelFormat)toPixelFormat,
            (int)ScaleFlags, null, null, null);
        if (_context == null)
            return false;

        return lib.swscale.sws_scale(_context, fromData, fromStrides, 0, fromHeight, toData, toStrides) > 0;
    }

    public unsafe bool TryConvert(VideoFrame from, PixelFormat toPixelFormat, int toWidth, int toHeight, byte** toData, int* toStrides)
    {
        Verify.Argument.IsNotNull(from, nameof(from));

        var frame = from.RequiredPointer();
        return TryConvert((PixelFormat)frame->format, frame->width, frame->height, &frame->data0, frame->linesize,
            toPixelFormat, toWidth, toHeight, toData, toStrides);
    }

    public unsafe bool TryConvert(PixelFormat fromPixelFormat, int fromWidth, int fromHeight, byte** fromData, int* fromStrides, VideoFrame to)
    {
        Verify.Argument.IsNotNull(to, nameof(to));

        var frame = to.RequiredPointer();
        return TryConvert(fromPixelFormat, fromWidth, fromHeight, fromData, fromStrides,
            (PixelFormat)frame->format, frame->width, frame->height, &frame->data0, frame->linesize);
    }
}

/*
 * Processes an input image matrix into a given output matrix.
 */
using Dalledor.Imaging;

namespace Dalledor.IPL
{
    public interface IVideoFrameProcessor
    {
        bool Process(IImageMatrix input, IImageMatrix output);
    }
}

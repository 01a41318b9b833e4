/*
 * Contract for color transforms that process image data in place or from an input into an output.
 */
using Dalledor.Imaging;

namespace Dalledor.IPL;

public interface IColorImageTransform
{
    void Process(ImageData imageData);

    void Process(ImageData input, ImageData output);
}

/*
 * Callback signature that delivers a referenced frame image together with its frame metadata.
 */
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    public delegate void FrameReceivedDelegate(Reference<ImageData> imageDataReference, FrameMetadata frameMetadata);
}

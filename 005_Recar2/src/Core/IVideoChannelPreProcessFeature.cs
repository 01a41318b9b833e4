/*
 * Feature hook that receives a frame's image data reference and metadata at the pre-process stage.
 */
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Recar2.Core
{
    public interface IVideoChannelPreProcessFeature : IVideoChannelFeature
    {
        void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider);
    }
}

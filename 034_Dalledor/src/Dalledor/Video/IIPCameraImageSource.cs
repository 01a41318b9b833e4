/*
 * An image source for IP cameras that can report a connection configuration, test whether it
 * supports one, and apply one.
 */
using Dalledor.Video;
namespace Dalledor.Video
{
    public interface IIPCameraImageSource : IImageSource, IReadOnlyImageSource
    {         
        IPCameraConnectionConfiguration TryGetConfiguration();
        bool Supports(IPCameraConnectionConfiguration configuration);
        void Configure(IPCameraConnectionConfiguration configuration);
    }
}

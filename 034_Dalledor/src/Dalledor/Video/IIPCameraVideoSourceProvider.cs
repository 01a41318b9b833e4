using System;

namespace Dalledor.Video
{
    /// <summary>
    /// A provider of IP camera video sources that can be set up from a camera's connection settings.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public interface IIPCameraVideoSourceProvider : IVideoSourceProvider
    {
        /// <summary>Tells whether the sources made here can use the connection.</summary>
        bool Supports(IPCameraConnectionConfiguration configuration);

        /// <summary>Sets the source up for the connection.</summary>
        void Configure(IVideoSource videoSource, IPCameraConnectionConfiguration configuration);
    }
}

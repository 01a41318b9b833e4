using Dalledor.Localization;
using Dalledor.Onvif;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Defines CCTV stream capture method.
    /// </summary>
    public class StreamCaptureMethod
    {
        /// <summary>
        /// Creates <see cref="StreamCaptureMethod" /> from video captor factory, e.g. FFmpeg-based.
        /// </summary>
        /// <param name="videoSourceProvider">The video source provider.</param>
        /// <param name="metadata">The metadata.</param>
        /// <returns>The instance.</returns>
        public static StreamCaptureMethod FromVideoSourceProvider(IIPCameraVideoSourceProvider videoSourceProvider, StreamCaptureMethodMetadata metadata = null)
        {
            // Without metadata the provider's Name is used as a constant display name.
            return new StreamCaptureMethod(videoSourceProvider,
            metadata?.DisplayName ?? new ConstantString(videoSourceProvider.Name));
        }

        /// <summary>
        /// Creates <see cref="StreamCaptureMethod" /> from image source factory, e.g. built-in RTP/RTSP implementation.
        /// </summary>
        /// <param name="imageSourceFactory">The image source factory.</param>
        /// <param name="metadata">The metadata.</param>
        /// <returns>The instance.</returns>
        public static StreamCaptureMethod FromImageSourceFactory(IImageSourceFactory imageSourceFactory, StreamCaptureMethodMetadata metadata = null)
        {
            // Without metadata the factory description's display name is used.
            return new StreamCaptureMethod(imageSourceFactory, metadata?.DisplayName ?? imageSourceFactory.Description.DisplayName);
        }

        /// <summary>
        /// Exactly one of the two sources is set, depending on which factory method created the
        /// instance. The other stays null.
        /// </summary>
        private StreamCaptureMethod(IIPCameraVideoSourceProvider videoSourceProvider, IStringSource displayName)
        {
            DisplayName = displayName;
            VideoSourceProvider = videoSourceProvider;
        }

        private StreamCaptureMethod(IImageSourceFactory imageSourceFactory, IStringSource displayName)
        {
            DisplayName = displayName;
            ImageSourceFactory = imageSourceFactory;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        [NotNull]
        public IStringSource DisplayName { get; }

        /// <summary>
        /// Gets the image source factory.
        /// </summary>
        [CanBeNull]
        public IImageSourceFactory ImageSourceFactory { get; }

        /// <summary>
        /// Gets the video source provider.
        /// </summary>
        [CanBeNull]
        public IIPCameraVideoSourceProvider VideoSourceProvider { get; }
    }
}

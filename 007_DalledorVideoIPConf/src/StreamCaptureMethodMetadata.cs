using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// <see cref="StreamCaptureMethod" /> metadata.
    /// </summary>
    public class StreamCaptureMethodMetadata
    {
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public IStringSource DisplayName { get; set; }
    }
}

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// The image source half of the context, which the wizard for an output stream fills in.
    /// </summary>
    internal sealed partial class ConfigurationContext
    {
        public IImageSourceFactory ImageSourceFactory { get; set; }

        public IImageSource ImageSource { get; set; }

        partial void DisposeImageSource()
        {
            ImageSource?.Dispose();
            ImageSource = null;
        }
    }
}

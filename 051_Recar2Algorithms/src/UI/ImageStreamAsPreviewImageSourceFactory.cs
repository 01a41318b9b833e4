/*
 * Builds a configurable preview source over a subscribable image stream. Create pairs a new
 * ImageStreamAsPreviewImageSource for the stored stream and the context with an
 * ImageProviderSetupControl2 bound to that source. The stream is checked for null once and shared
 * by every source created. The icon, display name text and localization scope are the same ones
 * the provider-based video factory uses.
 */
using System.Drawing;
using Dalledor.Imaging;
using Image = System.Drawing.Image;
using Dalledor.Localization;
using Dalledor.Video;
using Dalledor;

namespace Recar2.Algorithms.UI
{
    public class ImageStreamAsPreviewImageSourceFactory : IPreviewImageSourceFactory
    {
        public ImageStreamAsPreviewImageSourceFactory(IImageSourceImages images)
        {
            Verify.Argument.IsNotNull(images, nameof(images));
            Images = images;
        }

        #region IPreviewImageSourceFactory Members

        [NotNull]
        public IImageDataAllocator ImageDataAllocator { get; }

        public IImageSourceImages Images { get; }

        #endregion

        #region IImageSourceFactory Members

        public Image Icon => _icon;

        public string DisplayName => _displayNameSource.Value;

        public ConfigurableImageSource Create(ConvenientAlgorithmSetupContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            // Each source opens its own subscription to the shared stream while it is live and
            // active.
            var imageSource = new ImageStreamAsPreviewImageSource(Images, context);
            var settingsControl = new ImageProviderSetupControl2(imageSource, context);
            return new ConfigurableImageSource(imageSource, settingsControl);
        }

        #endregion

        #region Private members

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
           "Recar2.Algorithms.ImageProviderAsImageSourceFactory");

        private static Image _icon { get; } = Properties.Resources.ImgVideoImageSource;

        private static IStringSource _displayNameSource { get; } =
            new LocalizedString(LocalizationScope + nameof(DisplayName), "Video");

        #endregion
    }
}

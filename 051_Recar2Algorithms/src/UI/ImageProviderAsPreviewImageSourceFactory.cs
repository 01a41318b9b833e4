/*
 * Builds a configurable preview source over a video image provider. Create pairs a new
 * ImageProviderAsPreviewImageSource for the stored provider, allocator and context with an
 * ImageProviderSetupControl bound to that source. Both dependencies are checked for null once and
 * shared by every source the factory creates, while the icon and the localized display name come
 * from static members built once per type.
 */
using System.Drawing;
using Dalledor.Imaging;
using Image = System.Drawing.Image;
using Dalledor.Localization;
using Dalledor.Video;
using Dalledor;

namespace Recar2.Algorithms.UI
{
    public class ImageProviderAsPreviewImageSourceFactory : IPreviewImageSourceFactory
    {
        public ImageProviderAsPreviewImageSourceFactory(IImageProvider imageProvider,
            IImageDataAllocator imageDataAllocator)
        {
            Verify.Argument.IsNotNull(imageProvider, nameof(imageProvider));
            Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));
            ImageDataAllocator = imageDataAllocator;
            ImageProvider = imageProvider;
        }

        #region IPreviewImageSourceFactory Members

        [NotNull]
        public IImageDataAllocator ImageDataAllocator { get; }

        public IImageProvider ImageProvider { get; }

        #endregion

        #region IImageSourceFactory Members

        public Image Icon => _icon;

        public string DisplayName => _displayNameSource.Value;

        public ConfigurableImageSource Create(ConvenientAlgorithmSetupContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            // Each source wraps the shared provider in its own StableSizeVideoSource, and
            // disposing the source disposes that wrapper when it implements IDisposable.
            var imageSource = new ImageProviderAsPreviewImageSource(ImageProvider, ImageDataAllocator, context);
            var settingsControl = new ImageProviderSetupControl(imageSource, context);
            return new ConfigurableImageSource(imageSource, settingsControl);
        }

        #endregion

        #region Private members

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
            "Recar2.Algorithms.ImageProviderAsImageSourceFactory");

        private static Image _icon { get; } = Properties.Resources.ImgVideoImageSource;

        /// <summary>
        /// The key is the scope plus the member name, with "Video" given as the default text.
        /// </summary>
        private static IStringSource _displayNameSource { get; } =
            new LocalizedString(LocalizationScope + nameof(DisplayName), "Video");

        #endregion
    }
}

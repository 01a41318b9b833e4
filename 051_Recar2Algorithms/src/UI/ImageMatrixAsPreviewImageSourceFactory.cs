/*
 * Builds a configurable preview source that shows a single image matrix. Create wraps a new
 * ImageMatrixAsPreviewImageSource, seeded with the optional initial matrix, together with an
 * ImageMatrixSetupControl bound to that source and the setup context. The allocator and the
 * initial matrix are fixed at construction and shared by every source the factory creates. The
 * icon and the localized display name come from static members built once per type.
 */
using System.Drawing;
using Dalledor;
using Dalledor.Imaging;
using Image = System.Drawing.Image;
using Dalledor.Localization;

namespace Recar2.Algorithms.UI
{
    public class ImageMatrixAsPreviewImageSourceFactory : IPreviewImageSourceFactory
    {
        /// <summary>
        /// Only the allocator is checked; initialImageMatrix may be null and is passed unchanged to
        /// each created source.
        /// </summary>
        public ImageMatrixAsPreviewImageSourceFactory(IImageDataAllocator imageDataAllocator, IImageMatrix initialImageMatrix = null)
        {
            Verify.Argument.IsNotNull(imageDataAllocator, nameof(imageDataAllocator));
            ImageDataAllocator = imageDataAllocator;
            InitialImageMatrix = initialImageMatrix;
        }

        #region IPreviewImageSourceFactory Members

        [NotNull]
        public IImageDataAllocator ImageDataAllocator { get; }

        public IImageMatrix InitialImageMatrix { get; }

        #endregion

        #region IImageSourceFactory Members

        public string DisplayName => _displayNameSource.Value;

        public Image Icon => _icon;

        public ConfigurableImageSource Create(ConvenientAlgorithmSetupContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            // Every call creates a new source, but the same InitialImageMatrix instance is
            // assigned to each of them.
            var imageSource = new ImageMatrixAsPreviewImageSource(ImageDataAllocator) {ImageMatrix = InitialImageMatrix};
            var settingsControl = new ImageMatrixSetupControl(imageSource, context);
            return new ConfigurableImageSource(imageSource, settingsControl);
        }

        #endregion

        #region Private members

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
            "Recar2.Algorithms.ImageMatrixAsImageSourceFactory");

        private static Image _icon { get; } = Properties.Resources.ImgImageMatrixImageSource;

        /// <summary>
        /// The key is the scope plus the member name, with "Image" given as the default text.
        /// </summary>
        private static IStringSource _displayNameSource { get; } =
            new LocalizedString(LocalizationScope + nameof(DisplayName), "Image");

        #endregion
    }
}

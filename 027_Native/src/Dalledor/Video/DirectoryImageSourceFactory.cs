using Dalledor.Framework;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <inheritdoc/>
    public class DirectoryImageSourceFactory : ImageSourceFactory<DirectoryImageSource>
    {
        #region construstors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryImageSourceFactory"/> class.
        /// </summary>
        /// <param name="imageDataAllocatorReference">Represent an externally defined allocator, or <see langword="null"/> for using built-in allocator.</param>
        public DirectoryImageSourceFactory(
            IReadOnlyReference<IImageDataAllocator>? imageDataAllocatorReference = null,
            params IImageSourceExtension<DirectoryImageSource>[] extensions)
            : base(imageDataAllocatorReference, extensions)
        {
        }

        #endregion

        /// <see cref="ImageSourceFactory{TImageSource}"/>
        [NotNull]
        public override ImageSourceDescription Description
        {
            // Shares the static description with the source type, so the factory and its sources
            // report the same identity.
            get { return DirectoryImageSource.SharedDescription; }
        }

        /// <see cref="ImageSourceFactory{TImageSource}"/>
        protected override DirectoryImageSource CreateCore(IImageSourceExtension<DirectoryImageSource>[] extensions)
        {
            // Passes the factory's allocator reference, which may be null; the base class is
            // documented to use its built-in allocator then.
            return new DirectoryImageSource(ImageDataAllocatorReference, extensions);
        }

    }
}

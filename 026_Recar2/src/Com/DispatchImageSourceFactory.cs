/*
 * Factory for DispatchImageSource. Each new source gets the factory's allocator reference and the
 * supplied extensions, and the factory reports the same shared description as its sources.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;


namespace Recar2.Com
{
	internal sealed class DispatchImageSourceFactory : ImageSourceFactory<DispatchImageSource>
	{
		
		public DispatchImageSourceFactory(IReadOnlyReference<IImageDataAllocator> imageDataAllocatorReference = null, params IImageSourceExtension<DispatchImageSource>[] extensions) 
			: base(imageDataAllocatorReference, extensions)
		{
		}


		[NotNull]
		public override ImageSourceDescription Description => DispatchImageSource.SharedDescription;


		
		/// <summary>
		/// Each call builds a new, independent source instance.
		/// </summary>
		protected override DispatchImageSource CreateCore(IImageSourceExtension<DispatchImageSource>[] extensions)
		{
			return new DispatchImageSource(ImageDataAllocatorReference, extensions);
		}
	}
}

using Dalledor.Framework;
using Dalledor.Imaging;

namespace Dalledor.Video;

/// <summary>
/// Фабрика источников изображений ip камеры (версия 3.0).
/// </summary>
public class IPCameraImageSourceFactory : ImageSourceFactory<IPCameraImageSource>
{
	/// <summary>
	/// Cвойства источника изображений ip камеры.
	/// </summary>
	[NotNull]
	public override ImageSourceDescription Description => IPCameraImageSource.SharedDescription;

	/// <summary>
	/// Вернуть или установить значение, указывающее, необходимо ли возвращать данные сжатого изображения по умолчанию.
	/// </summary>
	public bool ProvideCompressedImagesByDefault { get; set; }

	/// <summary>
	/// Создать экземпляр класса <see cref="IPCameraImageSourceFactory"/>.
	/// </summary>
	/// <param name="imageDataAllocatorReference">Ссылка на аллокатор данных изображения.</param>
	/// <param name="extensions">Расширения источников изображений.</param>
	public IPCameraImageSourceFactory(IReadOnlyReference<IImageDataAllocator> imageDataAllocatorReference = null, params IImageSourceExtension<IPCameraImageSource>[] extensions)
		: base(imageDataAllocatorReference, extensions) { }

	/// <summary>
	/// Cоздать объект источника изображений ip камеры.
	/// </summary>
	/// <param name="extensions">Расширения источников изображений.</param>
	/// <returns>Источник изображений ip камеры.</returns>
	protected override IPCameraImageSource CreateCore(IImageSourceExtension<IPCameraImageSource>[] extensions)
	{
		// Creation is refused once the factory is disposed, because every new source shares the
		// factory's allocator reference.
		Verify.State.IsNotDisposed(this, IsDisposed);

		// The flag is copied once at creation, so changing ProvideCompressedImagesByDefault later
		// affects only sources created afterwards, never existing ones.
		return new IPCameraImageSource(ImageDataAllocatorReference, extensions)
		{
			ProvideCompressedImages = ProvideCompressedImagesByDefault
		};
	}
}

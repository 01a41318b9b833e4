using Dalledor.Imaging;

namespace Recar2.Core.UI
{
	/// <inheritdoc />
	public class ImageVideoDisplayController : ImageVideoDisplayController<Image>
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="ImageVideoDisplayController{TImage}"/>.
		/// </summary>
		/// <param name="image">Изображение для инициализации.</param>
		public ImageVideoDisplayController(Image image)
			: base(image)
		{
		}
	}
}

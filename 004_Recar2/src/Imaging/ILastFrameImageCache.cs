using Dalledor.Framework;
using Dalledor.Imaging;

namespace Recar2.Imaging
{
	/// <summary>
	/// Представляет интерфейс доступа к кэшированному последнему кадру видеопотока.
	/// </summary>
	public interface ILastFrameImageCache
	{
		/// <summary>
		/// Возвращает последний кешированный кадр видеопотока.
		/// </summary>
		/// <param name="videoChannelId">Идентификатор видеоканала.</param>
		/// <param name="imageData">Опциональный выходной параметр, в который будет
		/// записано запрошенное изображение, если поиск изображения был успешным.</param>
		/// <param name="metadata">Опциональный выходной параметр, в который будут
		/// записаны метаданные.</param>
		/// <returns><c>true</c>, если последний кадр успешно найден.</returns>
		/// <exception cref="ErrorValue{T}">
		/// Нарушение контракта: <c>videoChannelId.IsNotDefined()</c>.
		/// </exception>
		bool TryGetLastFrame(
			int videoChannelId,
			Reference<ImageData> imageData = null,
			IMetadataReceiver metadata = null);
	}
}

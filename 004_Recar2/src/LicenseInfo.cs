using Recar2.Core;

namespace Recar2
{
	/// <summary>
	/// Предоставляет информацию о лицензии.
	/// </summary>
	public sealed class LicenseInfo
	{
		/// <summary>
		/// Владелец лицензии.
		/// </summary>
		public string Owner { get; }

		/// <summary>
		/// Количество каналов обработки видеопотоков.
		/// </summary>
		public int VideoProcessChannelCount { get; }

		/// <summary>
		/// Количество каналов обработки видеопотоков только для просмотра.
		/// </summary>
		public int VideoOnlyViewChannelCount { get; }

		/// <summary>
		/// Количество каналов распознавания изображений.
		/// </summary>
		public int ImageProcessChannelCount { get; }

		/// <summary>
		/// Скорость обработки каналов.
		/// </summary>
		public ChannelSpeed Speed { get; }


		/// <summary>
		/// Only library code can create this type, so callers receive it already filled and cannot
		/// change it.
		/// </summary>
		internal LicenseInfo(string owner, int videoProcessChannelCount, int videoOnlyViewChannelCount, int imageProcessChannelCount, ChannelSpeed speed)
		{
			Owner = owner;
			VideoProcessChannelCount = videoProcessChannelCount;
			VideoOnlyViewChannelCount = videoOnlyViewChannelCount;
			ImageProcessChannelCount = imageProcessChannelCount;
			Speed = speed;
		}

		/// <summary>
		/// Возвращает строку, представляющую текущий объект.
		/// </summary>
		public override string ToString()
			=> $"owner: {Owner}, video process channels: {VideoProcessChannelCount},"
			+ $" image process channels: {ImageProcessChannelCount}, view channels: {VideoOnlyViewChannelCount}, speed: {Speed}";
	}
}

using System.IO;

namespace Recar2.Models
{
	/// <summary>
	/// Декодер модели.
	/// </summary>
	public interface IDecoder
	{
		/// <summary>
		/// Получить постфикс.
		/// </summary>
		/// <returns></returns>
		string GetPostfix();

		/// <summary>
		/// Декодировать поток.
		/// </summary>
		/// <param name="stream">Исходный поток.</param>
		/// <returns>Декодированный поток.</returns>
		Stream Decode(Stream stream);
	}
}

using System.IO;


namespace Recar2.Models
{
	/// <summary>
	/// Интерфейс источника потока.
	/// </summary>
	public interface IStreamSource
	{
		/// <summary>
		/// Получить поток данных.
		/// </summary>
		/// <returns>Поток данных.</returns>
		Stream GetStream();
	}
}

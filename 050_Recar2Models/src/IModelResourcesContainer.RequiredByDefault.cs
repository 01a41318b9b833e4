using System.Collections.Generic;
using System.IO;

namespace Recar2.Models
{
	/// <summary>
	/// Интерфейс контейнера ресурсов моделей.
	/// </summary>
	public interface IModelResourcesContainer
	{
		/// <summary>
		/// Перечислить корневые URI моделей.
		/// </summary>
		/// <returns>Список URI.</returns>
		IEnumerable<string> EnumerateModelRoots();

		/// <summary>
		/// Создать URI, комбинируя его составные части.
		/// </summary>
		/// <param name="parts">Местоположение ресурса составными частями одного URI.</param>
		/// <returns>URI ресурса.</returns>
		string CombineUri(params string[] parts);

		/// <summary>
		/// Открыть ресурс для чтения.
		/// </summary>
		/// <param name="resourceUri">URI ресурса.</param>
		/// <param name="isRequired">Признак обязательности ресурса.</param>
		/// <returns>Открытый для чтения поток.</returns>
		Stream Open(string resourceUri, bool isRequired = true);
	}
}

using System.Collections.Generic;

namespace Recar2.Models
{
	/// <summary>
	/// Интерфейс загрузчика моделей OpenVino.
	/// </summary>
	public interface IOpenVinoModelsLoader
	{
		/// <summary>
		/// Коллекция OpenVino описателей моделей.
		/// </summary>
		IReadOnlyList<OpenVinoModelDescription> ModelDescriptions { get; }
	}
}

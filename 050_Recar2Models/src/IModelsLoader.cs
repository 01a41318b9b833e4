using System.Collections.Generic;

namespace Recar2.Models
{
	/// <summary>
	/// Интерфейс загрузчика списка моделей.
	/// </summary>
	public interface IModelsLoader
	{
		/// <summary>
		/// Коллекция описателей найденных моделей.
		/// </summary>
		IReadOnlyList<ModelDescription> ModelDescriptions { get; }

		/// <summary>
		/// Коллекция описателей найденных математических моделей.
		/// </summary>
		IReadOnlyList<MathModelDescription> MathModelDescriptions { get; }
	}
}

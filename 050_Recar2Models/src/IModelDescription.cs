using System.Collections.Generic;
using Dalledor;
using Dalledor.Localization;

namespace Recar2.Models
{
	/// <summary>
	/// Интерфейс описателя модели.
	/// </summary>
	public interface IModelDescription
	{
		/// <summary>
		/// Уникальный идентификатор.
		/// </summary>
		string Id { get; }

		/// <summary>
		/// Название.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Источник текста названия.
		/// </summary>
		IStringSource NameSource { get; }

		/// <summary>
		/// Источник иконки.
		/// </summary>
		[CanBeNull]
		IStreamSource SmallIcon { get; }

		/// <summary>
		/// Источник иконки.
		/// </summary>
		[CanBeNull]
		IStreamSource LargeIcon { get; }

		/// <summary>
		/// Алфавит.
		/// </summary>
		[NotNull]
		IReadOnlyCollection<string> Alphabet { get; }
	}
}

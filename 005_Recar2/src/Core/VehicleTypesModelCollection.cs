using System.Linq;
using System.Collections;

using Recar2.Models;

namespace Recar2.Core;

/// <summary>
/// Indexed list of models with the same lookups as OpenVinoModelCollection, without splitting by
/// "LPR".
/// </summary>
public sealed class VehicleTypesModelCollection : IReadOnlyList<OpenVinoModelInfo>
{
	private readonly IReadOnlyList<OpenVinoModelInfo> _models;

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="VehicleTypesModelCollection"/>.
	/// </summary>
	/// <param name="models">Коллекция настроенных моделей.</param>
	internal VehicleTypesModelCollection(IReadOnlyList<OpenVinoModelInfo> models) {
		Verify.Argument.IsNotNull(models, nameof(models));

		_models = models;
	}

	/// <summary>
	/// Возвращает количество моделей.
	/// </summary>
	public int Count => _models.Count;

	/// <summary>
	/// Проверяет, доступна ли настроенная модель в операционной среде.
	/// </summary>
	/// <param name="modelId">Идентификатор модели.</param>
	/// <returns>Возвращает <c>true</c>, если модель доступна, иначе - <c>false</c>.</returns>
	public bool Exists(string modelId) {
		// Case-insensitive, as the string indexer is.
		return _models.Any(info => info.Id.Equals(modelId, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Возвращает модель по указанному индексу в коллекции.
	/// </summary>
	/// <param name="index">Индекс модели в коллекции.</param>
	/// <returns>Модель.</returns>
	public OpenVinoModelInfo this[int index] => _models[index];

	/// <summary>
	/// Возвращает модель с указанным идентификатором.
	/// </summary>
	/// <param name="modelId">Идентификатор модели.</param>
	/// <returns>Модель.</returns>
	/// <exception cref="ArgumentException">
	/// В случае, когда не удается найти модель с указанным <paramref name="modelId"/>.
	/// </exception>
	public OpenVinoModelInfo this[string modelId] {
		get {
			Verify.Argument.IsNotNull(modelId, nameof(modelId));

			OpenVinoModelInfo modelInfo = _models.FirstOrDefault(info => info.Id.Equals(modelId, StringComparison.OrdinalIgnoreCase));
			if (modelInfo is null)
				throw new ArgumentException($"Модель '{modelId}' не поддерживается.", nameof(modelId));

			return modelInfo;
		}
	}

	/// <summary>
	/// Возвращает модель с указанным идентификатором.
	/// </summary>
	/// <param name="modelId">Идентификатор модели.</param>
	/// <returns>
	/// Найденная модель <see cref="OpenVinoModelInfo"/>,
	/// или <c>null</c> в случае, если модель с указанным <paramref name="modelId"/> отсутствует.
	/// </returns>
	public OpenVinoModelInfo TryFindModel(string modelId) {
		// Exact, case-sensitive comparison, unlike Exists and the indexer, so "abc" is not found
		// for model "ABC".
		return _models.FirstOrDefault(m => m.Id == modelId);
	}

	#region IEnumerable

	/// <inheritdoc />
	public IEnumerator<OpenVinoModelInfo> GetEnumerator() {
		return _models.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	#endregion
}

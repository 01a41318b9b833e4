using System.Linq;
using System.Collections;

using Recar2.Models;

namespace Recar2.Core;

/// <summary>
/// Представляет класс, определяющий набор всех доступных и настроенных моделей OpenVino.
/// </summary>
public sealed class OpenVinoModelCollection : IReadOnlyCollection<OpenVinoModelInfo> {
	/// <summary>
	/// Модели и их настройки.
	/// </summary>
	private readonly IReadOnlyCollection<OpenVinoModelInfo> _models;

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="OpenVinoModelCollection"/>.
	/// </summary>
	/// <param name="openVinoModelInfos">Коллекция настроенных моделей.</param>
	internal OpenVinoModelCollection(IReadOnlyCollection<OpenVinoModelInfo> openVinoModelInfos) {
		Verify.Argument.IsNotNull(openVinoModelInfos, "openVinoModelInfos");

		_models = openVinoModelInfos;

		// Ids containing "LPR" (case-sensitive) form the plate-reading set; every other id falls
		// into OpenVinoModels, so each model lands in exactly one of the two.
		LprNetModels = _models.Where(x => x.Id.Contains("LPR"));
		OpenVinoModels = _models.Where(x => !x.Id.Contains("LPR"));
		// Keyed by Description.Id, so two LPR models sharing a description id make ToDictionary
		// throw here; Where is deferred, and this is the only point that materialises it.
		StencilsCollection = LprNetModels.ToDictionary(x => x.Description.Id,
													   x => x.Description.StencilsCollection);
	}

	/// <summary>
	/// Возвращает количество моделей.
	/// </summary>
	public int Count => _models.Count;

	/// <summary>
	/// Возвращает словарь, ключ которого это идентификатор модели, а значение - список 
	/// доступных настроенных масок этой модели.
	/// </summary>
	public IReadOnlyDictionary<string, IReadOnlyDictionary<string, IOpenVinoStencil>> StencilsCollection { get; }

	/// <summary>
	/// Deferred query over _models: it is re-evaluated on each enumeration, so it reflects the same
	/// model objects the settings edit.
	/// </summary>
	public IEnumerable<OpenVinoModelInfo> LprNetModels { get; }

	public IEnumerable<OpenVinoModelInfo> OpenVinoModels { get; }

	/// <summary>
	/// Проверяет, доступна ли настроенная модель в операционной среде.
	/// </summary>
	/// <param name="modelId">Идентификатор модели.</param>
	/// <returns>Возвращает <c>true</c>, если модель доступна, иначе - <c>false</c>.</returns>
	public bool Exists(string modelId) {
		// Case-insensitive, unlike the "LPR" split above, so "lpr_ru" is found here but is not
		// treated as an LPR model.
		return _models.Any(info => info.Id.Equals(modelId, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Возвращает модель по указанному индексу в коллекции.
	/// </summary>
	/// <param name="index">Индекс модели в коллекции.</param>
	/// <returns>Модель.</returns>
	public OpenVinoModelInfo this[int index] => _models.ElementAt(index);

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
		return _models.FirstOrDefault(info => info.Id.Equals(modelId, StringComparison.OrdinalIgnoreCase));
	}

	/// <summary>
	/// Возвращает настройку маски с указанным идентификатором.
	/// </summary>
	/// <param name="stencilId">Идентификатор маски.</param>
	/// <returns>
	/// Найденная настройка маски <see cref="IOpenVinoStencil"/>,
	/// или <c>null</c> в случае, если настройка маски с указанным <paramref name="stencilId"/> отсутствует.
	/// </returns>
	public IOpenVinoStencil TryFindStencil(string stencilId) {
		// First model (in dictionary order) that has the stencil wins; stencil ids repeated across
		// models return only one.
		foreach (var stencilInfo in StencilsCollection.Where(x => x.Value.Count > 0)) {
			if (stencilInfo.Value.TryGetValue(stencilId, out var description)) {
				return description;
			}
		}

		return null;
	}

	#region IEnumerable

	/// <inheritdoc />
	public IEnumerator<OpenVinoModelInfo> GetEnumerator() {
		return _models.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

	#endregion
}

using System.Linq;
namespace Recar2.Core;

/// <summary>
/// Представляет класс, определяющий набор всех стандартных шаблонов распознавания RECAR.
/// </summary>
public sealed class StencilCollection : IReadOnlyList<StencilInfo> {
	/// <summary>
	/// Словарь совместимых масок из прошлых версий
	/// </summary>
	private static readonly Dictionary<string, string> _oldStencilsCapability = new Dictionary<string, string> {
		{ "RU_a888aa88", "RU_N01_a000aa00" },
		{ "RU_a888aa188", "RU_N02_a000aa100" },
		{ "RU_a888aa788", "RU_N03_a000aa700" },
		{ "RU_aa888a88", "RU_N04_aa000a00" },
		{ "RU_aa888888", "RU_N05_aa000000" },
		{ "RU_aa88888", "RU_N06_aa00000" },
		{ "RU_888aD855", "RU_N07_000aD055" },
		{ "RU_888aD855i", "RU_N08_000aD055i" },
		{ "RU_888D88855", "RU_N09_000D00055" },
		{ "RU_888D88855i", "RU_N10_000D00055i" },
		{ "RU_a888855", "RU_N11_a000055" },
		{ "RU_a888855i", "RU_N12_a000055i" },
		{ "RU_8888aa55", "RU_N13_0000aa55" }
	};

	/// <summary>
	/// Параметры стандартных настраиваемых шаблонов распознавания.
	/// </summary>
	private readonly IReadOnlyList<StencilInfo> _stencils;

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="StencilCollection"/>.
	/// </summary>
	internal StencilCollection() {
		// Empty collection: every lookup by id throws ArgumentException.
		_stencils = new StencilInfo[0];
	}

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="StencilCollection"/>.
	/// </summary>
	/// <param name="stencils">Коллекция с параметрами стандартных шаблонов.</param>
	internal StencilCollection(IReadOnlyList<StencilInfo> stencils) {
		Verify.Argument.IsNotNull(stencils, nameof(stencils));

		_stencils = stencils;
	}

	/// <summary>
	/// Возвращает количество стандартных шаблонов распознавания.
	/// </summary>
	public int Count => _stencils.Count;

	/// <summary>
	/// Возвращает настроенный стандартный шаблон из коллекции по указанному индексу.
	/// </summary>
	/// <param name="index">Индекс элемента  в коллекции.</param>
	/// <returns>Стандартный шаблон.</returns>
	public StencilInfo this[int index] => _stencils[index];

	/// <summary>
	/// Возвращает настроенный стандартный шаблон из коллекции по указанному идентификатору.
	/// </summary>
	/// <param name="stencilId">Идентификатор шаблона.</param>
	/// <returns>Стандартный шаблон.</returns>
	/// <exception cref="ArgumentException">
	/// В случае, когда не удается найти шаблон с указанным <paramref name="stencilId"/>.
	/// </exception>
	public StencilInfo this[string stencilId] {
		get {
			// Old id is translated first, so lookup and the error message use the new id; ids not
			// in the table pass through unchanged.
			if (_oldStencilsCapability.TryGetValue(stencilId, out var value)) {
				stencilId = value;
			}

			// Exact, case-sensitive match; with duplicate ids the first one wins.
			StencilInfo stencil = _stencils.FirstOrDefault(info => info.Id == stencilId);
			if (stencil is null)
				throw new ArgumentException($"Тип номера (шаблон) '{stencilId}' не поддерживается.", "stencilId");

			return stencil;
		}
	}

	#region IEnumerable

	/// <inheritdoc />
	public IEnumerator<StencilInfo> GetEnumerator() {
		return _stencils.GetEnumerator();
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

	#endregion
}

using Dalledor;
using Recar2.Algorithms;
using Recar2.Models;

namespace Recar2.Core;

using PlateStencilData = Recar2.Algorithms.PlateStencilData;

/// <summary>
/// Представляет класс, определяющий информацию о настраиваемом шаблоне распознавания.
/// </summary>
public sealed class StencilInfo {
	/// <summary>
	/// Вес шаблона.
	/// </summary>
	private double _weight;

	/// <summary>
	/// Возвращает идентификатор шаблона.
	/// </summary>
	public string Id => Description.Id;

	/// <summary>
	/// Возвращает или устанавливает вес шаблона.
	/// </summary>
	public double Weight {
		// Starts at the description's DefaultWeight, which does not pass through the setter's
		// range check.
		get => _weight;
		set {
			// Weight must lie in [0, 1] inclusive, e.g. 0.0 and 1.0 are accepted while 1.5 is
			// rejected.
			Verify.Argument.IsInRange(0.0, value, 1.0, nameof(value));

			_weight = value;
		}
	}

	/// <summary>
	/// Возвращает информацию о модели.
	/// </summary>
	[NotNull]
	public ModelInfo Model { get; }

	/// <summary>
	/// Возвращает параметры описания шаблона.
	/// </summary>
	[NotNull]
	public StencilDescription Description { get; }

	/// <summary>
	/// Возвращает или устанавливает маску распознавания.
	/// </summary>
	[CanBeNull]
	public PlateStencilData Stencil { get; internal set; }

	/// <summary>
	/// Инициализирует новый экземпляр класса <see cref="StencilInfo"/>.
	/// </summary>
	/// <param name="model">Информация о модели.</param>
	/// <param name="description">Параметры описания стандартного шаблона.</param>
	public StencilInfo(ModelInfo model, StencilDescription description) {
		// Description is checked before model, so when both are null the error names description.
		Verify.Argument.IsNotNull(description, nameof(description));
		Verify.Argument.IsNotNull(model, nameof(model));

		Model = model;
		Description = description;
		_weight = description.DefaultWeight;
	}

	/// <inheritdoc />
	public override string ToString() {
		return Id;
	}
}

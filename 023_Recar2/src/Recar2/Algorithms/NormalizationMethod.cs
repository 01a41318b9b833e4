namespace Recar2.Algorithms;

/// <summary>
/// Тип нормализации выходных значений из ИНС.
/// </summary>
public enum NormalizationMethod
{
	/// <summary>
	/// Без нормализации.
	/// </summary>
	None = 0,

	/// <summary>
	/// Softmax с нормализацией сумм выходных значений к 1.
	/// </summary>
	Softmax = 1,

	/// <summary>
	/// Softmax с последующим логарифмированием.
	/// </summary>
	LogSoftmax = 2,

	/// <summary>
	/// Значения приводятся к диапазону [0, 1].
	/// </summary>
	UnitRange = 3
}

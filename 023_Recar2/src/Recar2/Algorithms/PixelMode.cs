namespace Recar2.Algorithms;

/// <summary>
/// Представляет режим работы с пикселем изображения при изменении значения смещения.
/// </summary>
public enum PixelMode
{
	/// <summary>
	/// Абсолютное значение смещения без учета значения предыдущего пикселя.
	/// </summary>
	Absolute,

	/// <summary>
	/// Относительное значение смещения нового значения пикселя к предыдущему.
	/// </summary>
	Relative,

	/// <summary>
	/// Каналы пикселя в порядке RGB.
	/// </summary>
	RGB
}

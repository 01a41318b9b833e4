namespace Recar2.Algorithms;

/// <summary>
/// Декодер или толкователь выходного значений от нейронной сети.
/// </summary>
/// <typeparam name="T">Тип декодированных данных.</typeparam>
public interface IOutputDecoder<out T>
{
	/// <summary> Декодирует (т.е. толкует) выходные значения от некоторого обработчика с ИНС. </summary>
	/// <returns> Объект со значениями для удобного их использования далее. </returns>
	T Decode();
}

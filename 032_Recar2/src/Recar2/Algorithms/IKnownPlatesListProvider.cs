using System.Collections.Generic;

namespace Recar2.Algorithms;


/// <summary>
/// Содержит названия всех известных государств, и список эталонных номеров этих государств
/// Именно через этот интерфейс предоставляется список известных эталонных номерных знаков всему остальному коду
/// </summary>
public interface IKnownPlatesListProvider
{
	/// <summary>
	/// Содержит список всех известных эталонных номерных знаков из всех государств
	/// Должно быть как можно быстрее, т.к. обращения к этому свойству происходят много раз!
	/// </summary>
	IReadOnlyList<KnownPlate> KnownPlates { get; }
}

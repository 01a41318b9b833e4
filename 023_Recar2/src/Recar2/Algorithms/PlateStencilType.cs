namespace Recar2.Algorithms;

/// <summary>
/// Тип номера по трафарету.
/// См. http://www.consultant.ru/document/cons_doc_LAW_126652/
/// Номер в одну строку (узкий, как на большинстве авто) или в две строки (широкий, характерный для мото и старых авто).
/// </summary>
public enum PlateStencilType
{
	/// <summary> Тип (трафарет) не задан. </summary>
	Undefined,

	/// <summary> Одна строка с высотой ровно МинимальнаяВысотаСимвола. </summary>
	OneLine,

	/// <summary> Две строки каждая с одинаковой высотой. </summary>
	TwoLines
}

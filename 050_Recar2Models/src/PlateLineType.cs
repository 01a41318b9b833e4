namespace Recar2.Models
{
	/// <summary>
	/// Тип линии номера.
	/// </summary>
	public enum PlateLineType
	{
		/// <summary>
		/// Не определён.
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// Однострочный.
		/// </summary>
		One = 1,
		/// <summary>
		/// Двухстрочный.
		/// </summary>
		Two = 2,
	}
}
